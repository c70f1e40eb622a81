// Stand-in for NGUI's UIButtonColor: keeps the colour of the button at rest.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public Color defaultColor = Color.white;
}
