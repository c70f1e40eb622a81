// Stand-in for Unity Standard Assets' ColorCorrectionCurves image effect: keeps its settings, renders nothing.
using UnityEngine;

public class ColorCorrectionCurves : MonoBehaviour
{
	public float saturation = 1f;
}
