// Stand-in for Unity Standard Assets' FastBloom image effect: keeps its settings, renders nothing.
using UnityEngine;

public class FastBloom : MonoBehaviour
{
	public float threshhold = 0.25f;
	public float intensity = 0.75f;
	public float blurSize = 1f;
}
