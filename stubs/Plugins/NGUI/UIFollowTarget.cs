// Stand-in for HUD Text's UIFollowTarget: keeps the transform its HUD label follows.
using UnityEngine;

public class UIFollowTarget : MonoBehaviour
{
	public Transform target;
}
