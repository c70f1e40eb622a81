// Stand-in for NGUI's UIToggle: a checkbox; a click flips its value.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public bool value;

	public void OnClick ()
	{
		if (enabled) value = !value;
	}
}
