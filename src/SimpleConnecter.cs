/*
 * Runs one HTTP request on a temporary GameObject: Send builds a POST form from postdata or else a
 * GET, and Execute waits for the reply, passes its text to doneDelegate and then destroys the
 * object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SimpleConnecter : MonoBehaviour {

	private string url;
	private WWWForm post;
	private System.Action<string> doneDelegate;

	public static void Send(string url,Dictionary<string,string> postdata=null,System.Action<string> doneDelegate=null){
		GameObject obj = new GameObject();
		obj.name = "SimpleConnecter";
		SimpleConnecter con = obj.AddComponent<SimpleConnecter>();
		con.url = url;
		if(postdata!=null){
			WWWForm form = new WWWForm ();
			foreach(string key in new List<string>(postdata.Keys)){
				form.AddField(key,postdata[key]);
			}
			con.post = form;
		}else{
			con.post = null;
		}
		con.doneDelegate = doneDelegate;
		con.Send ();
	}

	private void Send(){
		StartCoroutine ("Execute");
	}

	private IEnumerator Execute(){
		WWW www = null;
		if(post==null){
			www = new WWW(url);
		}else{
			www = new WWW(url,post);
		}
		yield return www;
		// On error the delegate is not called, so callers get no signal beyond the log.
		if(!string.IsNullOrEmpty(www.error)){
			Debug.LogError("SimpleConnecter: " + www.error);
		}else if(doneDelegate!=null)
			doneDelegate(www.text);
		Destroy (this.gameObject);
	}
}
