using UnityEngine;

public class BasicSmokeManager : MonoBehaviour {


	/// <summary>
	/// An empty base; the subclasses override setEmitRate.
	/// </summary>
	public BasicSmokeManager () {
	
	}
	protected virtual void Start () {
	
	}
	
	// Update is called once per frame
	protected virtual void Update () {
		
	}
	
	public virtual void setEmitRate(float rate){

	}
}
