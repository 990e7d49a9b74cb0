using UnityEngine;

namespace Game
{
	/// <summary>
	/// Hue/saturation/brightness screen effect on the main camera. It keeps the values the
	/// effect would draw with (nothing is drawn here): ChangeColor blends them from one to the
	/// other along the curve while the component is enabled.
	/// </summary>
	public class ScreenEffect_Hsb : MonoBehaviour
	{
		[SerializeField] Vector3 _hsb = new Vector3(0f, 1f, 1f);

		Vector3 _from;
		Vector3 _to;
		float _duration;
		AnimationCurve _curve;
		float _time;

		public void ChangeColor(Vector3 from, Vector3 to, float duration, AnimationCurve curve)
		{
			_from = from;
			_to = to;
			_duration = duration;
			_curve = curve;
			_time = 0f;
			_hsb = from;
		}

		void Update()
		{
			if (_time >= _duration)
			{
				return;
			}
			_time += Time.deltaTime;
			float rate = Mathf.Clamp01(_time / _duration);
			_hsb = Vector3.Lerp(_from, _to, _curve != null ? _curve.Evaluate(rate) : rate);
		}
	}
}
