// Stand-in for the Unity engine (not Unity's code): layout groups (state only, children are not arranged).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour { }

    public class HorizontalLayoutGroup : LayoutGroup { }
}
