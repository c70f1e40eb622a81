/*
 * Moves this object in a straight line at a constant speed once ShootTo is called. When its height
 * drops below zero, it spawns the explosion, reports the hit through the callback, and lets its
 * fire, smoke and spark particles die out. Start must already have found those children before any
 * impact.
 */
using UnityEngine;
using System;

public class Meteo : MonoBehaviour
{
	public GameObject explosion;
	
	private bool isShooting;
	private Vector3 target;
	private float meteoVelocity;
	private Vector3 meteoForward;

	private Action<GameObject> onCollision;

	// Smoke
	private GameObject fireSmoke;
	private GameObject smoke;
	private GameObject sparks;


	public void ShootTo(Vector3 start, Vector3 target, float velocity, Action<GameObject> onCollision) {
		isShooting = true;
		this.transform.position = start;
		this.target = target;
		this.meteoVelocity = velocity;
		// The direction is fixed at shot time; each frame moves velocity × deltaTime along it, so
		// 10 units per second at 60 frames per second is about 0.17 per frame.
		this.meteoForward = (target - this.transform.position).normalized;
		this.onCollision = onCollision;
	}

	private void Start() {
		fireSmoke = transform.FindChild("FireSmoke").gameObject;
		smoke = fireSmoke.transform.FindChild("Smoke").gameObject;
		sparks = fireSmoke.transform.FindChild("Sparks").gameObject;
	}

	/* いずレア程度のスピードで移動中に、Y < 0を感知したら、爆発を起こす */
	private void Update() {
		if (isShooting) {
			transform.position = transform.position + meteoForward * meteoVelocity * Time.deltaTime;
			// The impact is the crossing of the plane y = 0, not arrival at the target, so the
			// explosion happens wherever the path meets that plane.
			if (transform.position.y < 0) {
				// Cleared first so the explosion and callback run only once per shot.
				isShooting = false;
				Instantiate(explosion);

				if(onCollision != null) {
					onCollision(gameObject);
				}
				
				// Smokeの消滅
				StopEffect();
			}
		}
	}


	private void StopEffect() {
		// Looping is turned off instead of destroying the objects, so particles already emitted
		// finish their lifetime.
		fireSmoke.GetComponent<ParticleSystem> ().loop = false;
		smoke.GetComponent<ParticleSystem> ().loop = false;
		sparks.GetComponent<ParticleSystem> ().loop = false;
	}
}
