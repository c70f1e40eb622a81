/*
 * Drives the child particle system "w1" as smoke. Start calls setEmitRate(0), so emission begins
 * off.
 */
using UnityEngine;

public class SingleSmoke : BasicSmokeManager {
	private ParticleSystem w1;
	public SingleSmoke () {
	}
	protected override void Start () {
		w1 = Player.findObject(this.gameObject.transform, "w1").GetComponent<ParticleSystem>();
		setEmitRate(0);
	}
	
	protected override void Update () {
		
	}

	public override void setEmitRate(float rate){
		if (w1 != null) {
			// Rates at or below 0.01 switch emission off. Calls made before Start are ignored
			// because w1 is still null.
			w1.enableEmission = rate > 0.01f ? true : false;
			w1.emissionRate = rate;
		}
	}
}
