/*
 * Drives two child particle systems, "w1" and "w2", with one shared rate. Rates at or below 0.01
 * turn both off, and Start begins with emission off.
 */
using UnityEngine;

public class TwinSmoke : BasicSmokeManager {
	private ParticleSystem w1;
	private ParticleSystem w2;

	public TwinSmoke () {
	}
	
	protected override void Start () {
		w1 = Player.findObject(this.gameObject.transform, "w1").GetComponent<ParticleSystem>();
		w2 = Player.findObject(this.gameObject.transform, "w2").GetComponent<ParticleSystem>();
		setEmitRate(0);
	}
	
	protected override void Update () {

	}
	
	public override void setEmitRate(float rate){
		// w2 is found together with w1 in Start, so checking w1 alone also covers calls made
		// before Start.
		if (w1 != null) {
			w1.enableEmission = rate > 0.01f ? true : false;
			w1.emissionRate = rate;

			w2.enableEmission = rate > 0.01f ? true : false;
			w2.emissionRate = rate;
		}
	}
}
