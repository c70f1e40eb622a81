/*
 * Downloads an image from a URL and shows it as a GUITexture, placed at a given position and
 * scaled to a fraction of the screen width.
 */
using UnityEngine;
using System.Collections;

public class OnlineFileUtil : MonoBehaviour {
	public string url;
	public Rect rect;
	public float widthRate;
	public Vector2 position;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {	
	}
	
	public static GameObject showOnlinePicture(string url,float widthRate,Vector2 positionRateFromRightBottom){
		GameObject obj = new GameObject();
		obj.name = "OnLineFile";
		OnlineFileUtil ofu = obj.AddComponent<OnlineFileUtil>();
		ofu.url = url;
		ofu.widthRate = widthRate;
		ofu.position = positionRateFromRightBottom;
		// The coroutine is started by name on the new component, so Load runs on that object.
		ofu.StartCoroutine("Load");
		return obj;
	}

	IEnumerator Load () {
		WWW www = new WWW(url);
		yield return www;
		GUITexture t =  gameObject.AddComponent<GUITexture>();
		t.texture = www.texture;
		float destination = widthRate*Screen.width;
		float widthInset =destination - t.texture.width;
		transform.position = position;
		// The height keeps the image's aspect ratio on screen. For example, widthRate 0.5, a
		// 200×100 texture and a 1600×900 screen give 0.5·100/200·1600/900 ≈ 0.444.
		transform.localScale = new  Vector3(widthRate , widthRate * t.texture.height/t.texture.width*Screen.width/ Screen.height);
	}
}
