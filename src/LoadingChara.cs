/*
 * Pins its object to where it stood at Start, undoing any movement every frame.
 */
using UnityEngine;

public class LoadingChara : MonoBehaviour {

	private Vector3 defaultPosition;
		
	private void Start ()
	{
		this.defaultPosition = this.transform.position;
	}
	
	private void Update ()
	{
		this.transform.position = this.defaultPosition;
    }
}
