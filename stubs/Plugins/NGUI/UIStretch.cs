// Stand-in for NGUI's UIStretch: keeps the container and relative size it stretches to.
using UnityEngine;

public class UIStretch : MonoBehaviour
{
	public GameObject container;
	public Vector2 relativeSize = Vector2.one;
}
