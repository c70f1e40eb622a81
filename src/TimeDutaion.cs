using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rates along named curves for time t of a duration (clamped to 0..duration).
/// "DecreasingCurve" rises from 0 to 1 ever more slowly; "Shake" wobbles around 1, dying out to
/// 1 at the end.
/// </summary>
public static class TimeDutaion {

	static Dictionary<string, Func<float, float>> curves = new Dictionary<string, Func<float, float>> {
		{ "DecreasingCurve", x => 1f - (1f - x) * (1f - x) },
		{ "Shake", x => 1f + 0.3f * (1f - x) * Mathf.Sin(6f * Mathf.PI * x) },
	};

	public static float Get(float t, float duration, string curveName) {
		float x = duration > 0 ? Mathf.Min(Mathf.Max(t / duration, 0f), 1f) : 1f;
		return curves[curveName](x);
	}
}
