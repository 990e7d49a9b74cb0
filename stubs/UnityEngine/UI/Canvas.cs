// Stand-in for the Unity engine (not Unity's code): Canvas (state only) and RenderMode.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera }

    public class Canvas : Behaviour
    {
        [SerializeField] RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] Camera m_Camera;
        [SerializeField] float m_PlaneDistance = 100f;

        public RenderMode renderMode { get => m_RenderMode; set => m_RenderMode = value; }
        public Camera worldCamera { get => m_Camera; set => m_Camera = value; }
        public float planeDistance { get => m_PlaneDistance; set => m_PlaneDistance = value; }
    }
}
