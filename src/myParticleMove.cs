/*
 * Moves its object each frame along moveDirection's unit vector at moveSpeed units per second, in
 * local space.
 */
using UnityEngine;

public class myParticleMove : MonoBehaviour {

	public Vector3 moveDirection;
	public float moveSpeed;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate (moveDirection.normalized * moveSpeed * Time.deltaTime);
	}
}
