/*
 * Declares a plain class, not a MonoBehaviour, that holds only empty Start and Update methods.
 */
using UnityEngine;

public class MMOMessageInfo {
	void Start () {	        
	}	
	void Update () {	    
	}
}
