using UnityEngine;

/// <summary>
/// Angle and curve helpers.
/// </summary>
public static class MathHelper
{
	public static class MathDegree
	{
		/// <summary>
		/// The direction's angle in degrees, -180..180 (0 = right, 90 = up).
		/// </summary>
		public static float Vector2ToDegree(Vector2 _v2Dir)
		{
			return Mathf.Atan2(_v2Dir.y, _v2Dir.x) * Mathf.Rad2Deg;
		}

		public static Vector2 DegreeToVector2(float _fDegree)
		{
			return new Vector2(Mathf.Cos(_fDegree * Mathf.Deg2Rad), Mathf.Sin(_fDegree * Mathf.Deg2Rad));
		}
	}

	public static class MathVector2
	{
		/// <summary>
		/// Quadratic Bezier point; _t is clamped to 0..1.
		/// </summary>
		public static Vector2 BezierCurve(float _t, Vector2 _p0, Vector2 _p1, Vector2 _p2)
		{
			_t = Mathf.Clamp01(_t);
			float u = 1 - _t;
			return _p0 * (u * u) + _p1 * (2 * u * _t) + _p2 * (_t * _t);
		}
	}
}
