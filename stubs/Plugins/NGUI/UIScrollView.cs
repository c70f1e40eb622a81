// Stand-in for NGUI's UIScrollView: keeps how far it has been scrolled.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public float scrollOffset;

	public void ResetPosition ()
	{
		scrollOffset = 0f;
	}

	public void Scroll (float delta)
	{
		scrollOffset += delta;
	}

	public void UpdatePosition ()
	{
		if (scrollOffset < 0f) scrollOffset = 0f;
	}
}
