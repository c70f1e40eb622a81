/*
 * Base type that lets ORManager hide any dialog through the virtual HideAndDestroy.
 */
using UnityEngine;

public class ORDialog : MonoBehaviour {

	public virtual void HideAndDestroy(Vector2 hideto){
	}
}
