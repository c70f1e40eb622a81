using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Shared helpers: the UI tweens (fade, move, scale, shake, blackout) run on frames through a
/// host object kept across scenes; the rest parse and format the save and network texts.
/// Moves and sizes are screen-relative, as UIAnchor.relativeOffset and UIStretch.relativeSize.
/// The network lookups are in ScreenUtil.Network.cs.
/// </summary>
public static partial class ScreenUtil {

	public delegate void onBlackoutFinished();
	public delegate void onFindGameObject(GameObject g);

	public const int CURVEMODE_NONE = 0;
	public const int CURVEMODE_EASEIN = 1;
	public const int CURVEMODE_EASEOUT = 2;

	const float BASE_ASPECT = 960f / 640f;
	const string ID_CHARS = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

	class TweenHost : MonoBehaviour {
	}

	static TweenHost host;
	static GameObject blackScreen;

	static TweenHost Host {
		get {
			if (host == null) {
				GameObject g = new GameObject();
				g.name = "ScreenUtil";
				UnityEngine.Object.DontDestroyOnLoad(g);
				host = g.AddComponent<TweenHost>();
			}
			return host;
		}
	}

	#region tweens
	// begin runs once the delay is over and returns the step, called with the eased rate 0..1.
	static void tween(GameObject go, float duration, float delay, int curveMode, bool ignoreTimeScale, Func<Action<float>> begin, Action done = null){
		Host.StartCoroutine(runTween(go, duration, delay, curveMode, ignoreTimeScale, begin, done));
	}

	static IEnumerator runTween(GameObject go, float duration, float delay, int curveMode, bool ignoreTimeScale, Func<Action<float>> begin, Action done){
		float start = now(ignoreTimeScale);
		while (now(ignoreTimeScale) - start < delay) yield return null;
		if (go == null) yield break;
		Action<float> step = begin();
		start = now(ignoreTimeScale);
		float elapsed;
		while ((elapsed = now(ignoreTimeScale) - start) < duration) {
			step(curve(elapsed / duration, curveMode));
			yield return null;
			if (go == null) yield break;
		}
		step(1f);
		if (done != null) done();
	}

	static float now(bool ignoreTimeScale){
		return ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
	}

	static float curve(float rate, int curveMode){
		if (curveMode == CURVEMODE_EASEIN) return rate * rate;
		if (curveMode == CURVEMODE_EASEOUT) return 1f - (1f - rate) * (1f - rate);
		return rate;
	}

	static float lerp(float from, float to, float rate){
		return from + (to - from) * rate;
	}

	static Vector2 lerp(Vector2 from, Vector2 to, float rate){
		return new Vector2(lerp(from.x, to.x, rate), lerp(from.y, to.y, rate));
	}

	static Vector2 multiply(Vector2 a, Vector2 b){
		return new Vector2(a.x * b.x, a.y * b.y);
	}

	static List<UIWidget> widgetsOf(GameObject go, bool withChildren){
		List<UIWidget> widgets = new List<UIWidget>();
		foreach (GameObject g in withChildren ? getChildren(go, new ArrayList()) : new ArrayList{go}) {
			UIWidget w = g.GetComponent<UIWidget>();
			if (w != null) widgets.Add(w);
		}
		return widgets;
	}

	static Action<float> fadeStep(GameObject go, float fromAlpha, float toAlpha, bool withChildren){
		List<UIWidget> widgets = widgetsOf(go, withChildren);
		return r => {
			foreach (UIWidget w in widgets) w.alpha = lerp(fromAlpha, toAlpha, r);
		};
	}

	public static void fadeUI(GameObject go, float duration, float delay, float fromAlpha, float toAlpha, bool withChildren = false){
		tween(go, duration, delay, CURVEMODE_NONE, false, () => {
			if (toAlpha > fromAlpha) go.SetActive(true);
			return fadeStep(go, fromAlpha, toAlpha, withChildren);
		});
	}

	/// <summary>
	/// Moves by moveTo (screen-relative). With moveToDisplayOrigin the object starts moveTo away and
	/// ends where it is; with hideAfterMove it is deactivated at the end.
	/// </summary>
	public static void moveUI(GameObject go, Vector2 moveTo, float duration, int curveMode = CURVEMODE_NONE, bool hideAfterMove = false, float delay = 0, bool moveToDisplayOrigin = false, bool ignoreTimeScale = false){
		tween(go, duration, delay, curveMode, ignoreTimeScale, () => {
			Vector2 origin = getOffset(go);
			Vector2 from = moveToDisplayOrigin ? origin - moveTo : origin;
			Vector2 to = from + moveTo;
			return r => setOffset(go, lerp(from, to, r));
		}, () => {
			if (hideAfterMove) go.SetActive(false);
		});
	}

	static Vector2 getOffset(GameObject go){
		UIAnchor anchor = go.GetComponent<UIAnchor>();
		if (anchor != null) return anchor.relativeOffset;
		Vector3 p = go.transform.localPosition;
		return new Vector2(p.x / Screen.width, p.y / Screen.height);
	}

	static void setOffset(GameObject go, Vector2 offset){
		UIAnchor anchor = go.GetComponent<UIAnchor>();
		if (anchor != null) {
			anchor.relativeOffset = offset;
		} else {
			go.transform.localPosition = new Vector3(offset.x * Screen.width, offset.y * Screen.height, go.transform.localPosition.z);
		}
	}

	/// <summary>
	/// Multiplies the size (UIStretch.relativeSize, else localScale) by scale; with fillBefore it
	/// starts at the multiplied size and returns to the present one.
	/// </summary>
	public static void ScaleUI(GameObject go, Vector2 scale, float duration = 0.5f, int curveMode = CURVEMODE_NONE, float delay = 0, bool fillBefore = false){
		tween(go, duration, delay, curveMode, false, () => {
			Vector2 size = getSize(go);
			Vector2 from = fillBefore ? multiply(size, scale) : size;
			Vector2 to = fillBefore ? size : multiply(size, scale);
			return r => setSize(go, lerp(from, to, r));
		});
	}

	static Vector2 getSize(GameObject go){
		UIStretch stretch = go.GetComponent<UIStretch>();
		if (stretch != null) return stretch.relativeSize;
		return new Vector2(go.transform.localScale.x, go.transform.localScale.y);
	}

	static void setSize(GameObject go, Vector2 size){
		UIStretch stretch = go.GetComponent<UIStretch>();
		if (stretch != null) {
			stretch.relativeSize = size;
		} else {
			go.transform.localScale = new Vector3(size.x, size.y, go.transform.localScale.z);
		}
	}

	/// <summary>
	/// Fades from fromAlpha to toAlpha while the scale wobbles with the given strength and settles.
	/// </summary>
	public static void shakeUI(this GameObject go, float duration, float fromAlpha = 0, float toAlpha = 1, float strength = 1, bool withChildren = false){
		tween(go, duration, 0, CURVEMODE_NONE, false, () => {
			Action<float> fade = fadeStep(go, fromAlpha, toAlpha, withChildren);
			Vector3 scale = go.transform.localScale;
			return r => {
				fade(r);
				go.transform.localScale = scale * (1f + 0.1f * strength * Mathf.Sin(r * Mathf.PI * 4f) * (1f - r));
			};
		});
	}

	public static void typeUILabel(GameObject go, float interval){
		UILabel label = go.GetComponent<UILabel>();
		Host.StartCoroutine(typeLabel(label, label.text, interval));
	}

	static IEnumerator typeLabel(UILabel label, string text, float interval){
		for (int i = 0; i <= text.Length && label != null; i++) {
			label.text = text.Substring(0, i);
			yield return new WaitForSeconds(interval);
		}
	}
	#endregion

	#region blackout
	/// <summary>
	/// Covers the screen with the prefab (a black widget when null) at the given depth, fading in
	/// over duration after delay, then calls finished. The cover stays until dismissBlackOut.
	/// </summary>
	public static void blackOut(GameObject prefab, float duration, float delay, onBlackoutFinished finished, int depth = 100){
		bool isNew = blackScreen == null;
		if (isNew) blackScreen = prefab != null ? (GameObject)UnityEngine.Object.Instantiate(prefab) : makeBlackScreen();
		GameObject g = blackScreen;
		foreach (UIWidget w in widgetsOf(g, true)) {
			if (isNew) w.alpha = 0;
			w.depth = depth;
		}
		float fromAlpha = alphaOf(g);
		tween(g, duration, delay, CURVEMODE_NONE, false, () => fadeStep(g, fromAlpha, 1f, true), () => {
			if (finished != null) finished();
		});
	}

	public static void blackOut(float duration, float delay, Action finished, int depth = 100){
		blackOut(null, duration, delay, finished == null ? null : new onBlackoutFinished(finished), depth);
	}

	public static void dismissBlackOut(float duration, float delay = 0){
		GameObject g = blackScreen;
		blackScreen = null;
		if (g == null) return;
		float fromAlpha = alphaOf(g);
		tween(g, duration, delay, CURVEMODE_NONE, false, () => fadeStep(g, fromAlpha, 0f, true), () => UnityEngine.Object.Destroy(g));
	}

	static float alphaOf(GameObject g){
		List<UIWidget> widgets = widgetsOf(g, true);
		return widgets.Count > 0 ? widgets[0].alpha : 0;
	}

	static GameObject makeBlackScreen(){
		GameObject g = new GameObject();
		g.name = "BlackOut";
		g.AddComponent<UISprite>().color = Color.black;
		return g;
	}
	#endregion

	#region widgets
	static float aspectRate(){
		return BASE_ASPECT / ((float)Screen.width / Screen.height);
	}

	/// <summary>
	/// Corrects a UIStretch width laid out for a 960x640 screen to the present screen's aspect.
	/// </summary>
	public static void sizeAdjust(GameObject go){
		UIStretch stretch = go.GetComponent<UIStretch>();
		stretch.relativeSize = new Vector2(stretch.relativeSize.x * aspectRate(), stretch.relativeSize.y);
	}

	public static void posAdjust(GameObject go){
		UIAnchor anchor = go.GetComponent<UIAnchor>();
		anchor.relativeOffset = new Vector2(anchor.relativeOffset.x * aspectRate(), anchor.relativeOffset.y);
	}

	public static int getAsp(){
		return Screen.width / Screen.height;
	}

	/// <summary>
	/// Sets the label's text broken into lines of at most lineMax full-width characters.
	/// </summary>
	public static void setMultipleLine(GameObject go, string text, int lineMax){
		List<string> lines = new List<string>();
		foreach (string line in text.Split('\n')) {
			lines.AddRange(ListX<string>.listWithSplit(line, lineMax));
		}
		go.GetComponent<UILabel>().text = string.Join("\n", lines.ToArray());
	}

	/// <summary>
	/// Raises every widget of the tree by depth, keeping their order.
	/// </summary>
	public static void autoAdjustUIWidgetDepth(GameObject go, int depth){
		foreach (UIWidget w in widgetsOf(go, true)) w.depth += depth;
	}

	public static void setChildColiderEnabled(GameObject go, bool enabled){
		foreach (GameObject g in getChildren(go, new ArrayList())) {
			Collider c = g.GetComponent<Collider>();
			if (c != null) c.enabled = enabled;
		}
	}

	/// <summary>
	/// Puts an object made outside the UI under "UI Root", so the UI camera shows it.
	/// </summary>
	public static void RestoreUICamera(GameObject go){
		GameObject root = GameObject.Find("UI Root");
		if (root != null) go.transform.parent = root.transform;
	}

	public static void destroyAndReleaseAll(){
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
	#endregion

	#region objects
	/// <summary>
	/// Adds the object and all its descendants to list.
	/// </summary>
	public static ArrayList getChildren(this GameObject go, ArrayList list){
		list.Add(go);
		for (int i = 0; i < go.transform.childCount; i++) {
			getChildren(go.transform.GetChild(i).gameObject, list);
		}
		return list;
	}

	public static ListX<GameObject> getChildren(this GameObject go, bool recursive = false, bool includeSelf = false){
		ListX<GameObject> children = recursive ? go.ChildrenRecursive() : go.Children();
		return includeSelf ? children.Cons(go) : children;
	}

	public static void getChildGameObjectRecursive(Transform parent, onFindGameObject found){
		foreach (GameObject g in parent.gameObject.ChildrenRecursive()) found(g);
	}

	public static IEnumerable<GameObject> FindRootObject(){
		List<GameObject> roots = new List<GameObject>();
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(GameObject))) {
			GameObject g = (GameObject)o;
			if (g.transform.parent == null) roots.Add(g);
		}
		return roots;
	}

	public static bool stateEquals(this Animator animator, string stateName){
		return animator.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash("Base Layer." + stateName);
	}
	#endregion

	#region vectors
	public static Vector3 ChangeY(this Vector3 v, float y){
		return new Vector3(v.x, y, v.z);
	}

	public static Vector3 ConvertVec(Vector2 v){
		return new Vector3(v.x, 0, v.y);
	}

	public static Vector2 ConvertVec(Vector3 v){
		return new Vector2(v.x, v.z);
	}

	public static bool isInvalidValue(Vector3 v){
		return invalid(v.x) || invalid(v.y) || invalid(v.z);
	}

	public static bool isInvalidValue(Quaternion q){
		return invalid(q.x) || invalid(q.y) || invalid(q.z) || invalid(q.w);
	}

	static bool invalid(float f){
		return float.IsNaN(f) || float.IsInfinity(f);
	}

	/// <summary>
	/// Projection of origin onto direction.
	/// </summary>
	public static Vector2 GetShadow(Vector2 origin, Vector2 direction){
		direction.Normalize();
		return Vector2.Dot(origin, direction) * direction;
	}

	/// <summary>
	/// v, given relative to the horizontal direction from, turned to be relative to to.
	/// </summary>
	public static Vector3 GetVector3As(Vector3 v, Vector3 from, Vector3 to){
		double angle = Math.Atan2(to.x, to.z) - Math.Atan2(from.x, from.z);
		float sin = (float)Math.Sin(angle);
		float cos = (float)Math.Cos(angle);
		return new Vector3(v.x * cos + v.z * sin, v.y, -v.x * sin + v.z * cos);
	}

	public static bool VecInRect(Vector2 v, Rect rect){
		return v.x >= rect.x && v.x < rect.x + rect.width && v.y >= rect.y && v.y < rect.y + rect.height;
	}

	public class CrossPoint {
		public Vector3 position;
		public bool IsInside;
	}

	/// <summary>
	/// Where the two segments' lines cross on the XZ plane (height along a); IsInside when the point
	/// lies on both segments. Null for parallel segments.
	/// </summary>
	public static CrossPoint VectorCross(VectorSet a, VectorSet b){
		float denominator = a.direction.x * b.direction.z - a.direction.z * b.direction.x;
		if (denominator == 0) return null;
		Vector3 d = b.origin - a.origin;
		float s = (d.x * b.direction.z - d.z * b.direction.x) / denominator;
		float t = (d.x * a.direction.z - d.z * a.direction.x) / denominator;
		CrossPoint p = new CrossPoint();
		p.position = a.origin + a.direction * s;
		p.IsInside = s >= 0 && s <= 1 && t >= 0 && t <= 1;
		return p;
	}
	#endregion

	#region texts
	/// <summary>
	/// Splits text at each separator; the parts are trimmed and empty ones dropped.
	/// </summary>
	public static ArrayList devideDatas(string text, string separator){
		ArrayList list = new ArrayList();
		foreach (string s in text.Split(new string[]{separator}, StringSplitOptions.None)) {
			string part = s.Trim();
			if (part.Length > 0) list.Add(part);
		}
		return list;
	}

	public static string[] sepalateByEnter(string text){
		return text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
	}

	public static string[] arrayWithRemovingEmpty(string[] array){
		return Array.FindAll(array, s => s != string.Empty);
	}

	public static string Join(string[] array, string separator){
		return string.Join(separator, array);
	}

	public static int getStringLength(string text){
		return text.GetMultibyteLength();
	}

	public static string loadText(string name){
		TextAsset asset = Resources.Load(name) as TextAsset;
		return asset == null ? null : asset.text;
	}

	public static Dictionary<string, string> makeDictionary(string[] keys, string[] values){
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		for (int i = 0; i < keys.Length; i++) dictionary.Add(keys[i], values[i]);
		return dictionary;
	}

	public static string generateUniqueId(int length){
		char[] chars = new char[length];
		for (int i = 0; i < length; i++) chars[i] = ID_CHARS[UnityEngine.Random.Range(0, ID_CHARS.Length)];
		return new string(chars);
	}

	/// <summary>
	/// Reads the servers' "yyyy-MM-dd HH:mm:ss" times.
	/// </summary>
	public static DateTime dateConvert(string text){
		return DateTime.ParseExact(text, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
	}

	public static string stringFromBool(bool b){
		return b ? "true" : "false";
	}

	public static bool boolFromString(string s){
		return s == "true";
	}

	// Vectors as "x|y|z" (Vector3.ToJsonString); the parts hold none of the separators the save and
	// network texts use ("+", "#", "/", ",", " ").
	public static string stringFromVector3(Vector3 v){
		return v.ToJsonString();
	}

	public static Vector3 vector3FromString(string s){
		return s.ToVector3();
	}

	public static string stringFromQuaternion(Quaternion q){
		return q.x.ToString(CultureInfo.InvariantCulture) + "|" + q.y.ToString(CultureInfo.InvariantCulture) + "|" + q.z.ToString(CultureInfo.InvariantCulture) + "|" + q.w.ToString(CultureInfo.InvariantCulture);
	}

	public static Quaternion quaternionFromString(string s){
		string[] parts = s.Split('|');
		return new Quaternion(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture), float.Parse(parts[3], CultureInfo.InvariantCulture));
	}
	#endregion
}
