/*
 * Rotates the attached object about its local Y axis each frame according to a swappable mode:
 * none, constant speed, or a speed that ramps linearly and then holds. StartRotation swaps the
 * mode and resets the elapsed clock that the ramp reads; the mode classes only carry speeds and
 * ramp length.
 */
using System;
using UnityEngine;

public class CameraAxisManager : MonoBehaviour {
	/// <summary>
	/// Each call of the outer function starts its own running total, which the returned function
	/// grows by deltaTime * degree * π per call.
	/// </summary>
	Func<float,Func<float, float>> GetThetaVelocity = (float degree) => {

		float distance_sum = 0f;

		// t = deltaTime
		return (float deltaTime) => {
			
			distance_sum += deltaTime * degree * Mathf.PI;

			return distance_sum;
		};
	};

	private float spendTime = 0f;

	private CameraRotationMode rotationMode =  new CameraRotation.None ();

	// Update is called once per frame
	void Update () {
		spendTime += Time.deltaTime;
		if (rotationMode is CameraRotation.None) { // 何もしない

		} else if (rotationMode is CameraRotation.Normal) { // 単純な等速度
			var rotationModeNormal = (CameraRotation.Normal) rotationMode;
			// Rotate takes degrees, so a velocity of 2 turns about 6.28 degrees per second.
			transform.Rotate (new Vector3 (0f, Time.deltaTime * rotationModeNormal.velocity * Mathf.PI));

		} else if (rotationMode is CameraRotation.Accelerating) { // 等加速度
			var rotationModeAccelerating = (CameraRotation.Accelerating) rotationMode;
			if (spendTime <= rotationModeAccelerating.interval) {
				// Linear ramp from velocity to finalVelocity over interval seconds: velocity 0,
				// finalVelocity 10, interval 5 gives 5 at spendTime 2.5.
				float i = 
					(rotationModeAccelerating.finalVelocity - rotationModeAccelerating.velocity) / rotationModeAccelerating.interval * spendTime + rotationModeAccelerating.velocity;

				transform.Rotate (new Vector3 (0f, i * Time.deltaTime * Mathf.PI, 0f));
			} else {
				transform.Rotate (new Vector3 (0f, rotationModeAccelerating.finalVelocity * Time.deltaTime * Mathf.PI, 0f));
			}

		} else {
			Debug.LogError ("[CameraAxisManager] invalid rotationMode error.");

		}

	}

	void Start() {
		
	}

	public void StartRotation (CameraRotationMode rotationMode) {
		spendTime = 0f;
		this.rotationMode = rotationMode;
	}

}

public class CameraRotation {
	public class None : CameraRotationMode {
		public None ():base(0f) {
		}
	}
	public class Normal : CameraRotationMode {
		public Normal (float velocity) : base(velocity) {
		}
	}

	public class Accelerating : CameraRotationMode {
		
		public float finalVelocity { get; private set; }
		public float interval { get; private set; }
		public Accelerating (float velocity, float finalVelocity, float interval) :base (velocity) {
			this.finalVelocity = finalVelocity;
			this.interval = interval;
		}	
	}

}

public abstract class CameraRotationMode {

	protected CameraRotationMode (float  velocity) {
		this.velocity = velocity;
	}

	public float velocity {get; protected set;}

}
