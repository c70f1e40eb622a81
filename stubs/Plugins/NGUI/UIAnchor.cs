// Stand-in for NGUI's UIAnchor: keeps the container and offset it anchors to.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public GameObject container;
	public Vector2 relativeOffset = Vector2.zero;
	public bool runOnlyOnce = true;
}
