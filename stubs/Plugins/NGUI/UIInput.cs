// Stand-in for NGUI's UIInput: a text field holding the value typed or set.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public string value = "";
}
