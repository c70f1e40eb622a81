/*
 * Scatters bush prefabs around a polyline of control points. Plot draws num samples; each one
 * picks a spot along a segment between two consecutive points and interpolates the spread
 * distance, threshold and variance at the same fraction. It then offsets the spot by a random
 * vector from bigNormal, scaled by that distance, and passes it to Dot, which instantiates a bush
 * at the map mesh position for that point. Start triggers one fixed three-point plot of 10000
 * bushes two seconds after the component starts.
 */
using System;
using UnityEngine;

public class Ploter : MonoBehaviour {

	void Start () {
        SimpleTimer.setTimer(2f, () => {
            Plot(
                 new Vector2[] { new Vector2(33000,23000), new Vector2(35000, 25000), new Vector2(37000, 23000) },
                 new float[] { 500, 1000, 500 },
                 10000,
                 new float[] { 1.0f, 0.5f, 0.7f },
                 new float[] { 0.1f, 0.8f, 0.5f });
        });
	}

    /// <summary>
    /// distances, thresholds and variances run parallel to points; thresholds and variances may be
    /// null, in which case 0.8 and 0.5 are used.
    /// </summary>
    public static void Plot(Vector2[] points, float[] distances, int num, float[] thresholds = null, float[] variances = null) {
        for (int i = 0; i < num; i++) {
            Vector2 center = Vector2.zero;
            float distance = 0, threshold = 0.8f, variance = 0.5f;
            int max = points.Length;
            if (max > 1) {
                // index picks a segment start and rad is the fraction toward the next point,
                // shared by all four interpolations. With the three Start points, index 1 and rad
                // 0.25 give center (35500, 24500) and distance 1000 + (500 - 1000) * 0.25 = 875.
                int index = Mathf.FloorToInt(UnityEngine.Random.value * (max - 1));
                float rad = UnityEngine.Random.value;
                center = points[index] + (points[index + 1] - points[index]) * rad;
                distance = distances[index] + (distances[index + 1] - distances[index]) * rad;
                threshold = (thresholds == null) ? threshold : thresholds[index] + (thresholds[index + 1] - thresholds[index]) * rad;
                variance = (variances == null) ? variance : variances[index] + (variances[index + 1] - variances[index]) * rad;
            } else {
                // A single point has no segment, so entry 0 of each array is used as is.
                center = points[0];
                distance = distances[0];
                threshold = (thresholds == null) ? threshold : thresholds[0];
                variance = (variances == null) ? variance : variances[0];
            }

            // About threshold of the samples land within distance of the center and the rest land
            // at or beyond it.
            Vector2 normalized = bigNormal(threshold, variance);
            Vector2 pos = center + distance * normalized;
            Dot(pos);
        }
    }

    private static void Dot(Vector2 pos) {
        GameObject.Instantiate(
            Resources.Load("Outdoor/Bush"),
            CreatePolygon.GetMeshPosition(
                MapManager.manager.GetMeshFrom(ScreenUtil.ConvertVec(pos)).panel,
                ScreenUtil.ConvertVec(pos), 0f),
            Quaternion.identity);
    }

    /// <summary>
    /// With probability threshold, returns a point uniform inside the unit disk; otherwise a random
    /// direction at radius 1 plus half the absolute value of a normal sample whose standard
    /// deviation is variance.
    /// </summary>
    private static Vector2 bigNormal(float threshold = 0.8f, float variance = 0.5f) {
        if (UnityEngine.Random.value < threshold) {

            while (true) {
                Vector2 otherCircleRand = new Vector2(
                    UnityEngine.Random.value * 2 - 1,
                    UnityEngine.Random.value * 2 - 1);

                // Rejection sampling: points from the square that fall outside the unit circle are
                // drawn again.
                if (otherCircleRand.magnitude <= 1.0f) {
                    return otherCircleRand;
                }
            }
        } else {
            float distance = Mathf.Abs(normal(0, variance)) * 0.5f + 1;
            float rad = UnityEngine.Random.value;
            return new Vector2(Mathf.Cos(Mathf.PI * 2 * rad), Mathf.Sin(Mathf.PI * 2 * rad)) * distance;
        }
    }
    private static float normal(float ex = 0,
        float sd = 1) {
        var rnd = 0.0f;
        // Twelve uniforms sum to mean 6 and variance 1, so subtracting 6 approximates a standard
        // normal before scaling by sd and shifting by ex.
        for (var i = 1; i <= 12; i++) {
            rnd += UnityEngine.Random.value;
        }
        return sd * (rnd - 6f) + ex;
    }

}
