using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

// The start: plays the engine's part. It loads the scene given (default Opening) as Application.LoadLevel does, runs frames in
// real time, and applies the user's input, typed as lines on the standard input, between frames:
//   click NAME          a tap on that active object (NGUI's OnClick; it needs a collider, as NGUI's camera does); NAME may be a
//                       path ("Two/Online"), and "NAME#K" picks the K-th object of that name on the screen
//   type NAME TEXT      a UIInput's or UIPopupList's value, as the keyboard or the popup sets it
//   touch ID PHASE X Y  a finger (PHASE: Began, Moved, Stationary, Ended, Canceled) at screen point X Y for this frame
//   key NAME            a key held for one frame
//   page MESSAGE        the live web view's page sends MESSAGE
//   push TEXT           the device receives a push notification of TEXT
//   wait SECONDS        the next line waits that long
//   show                the screen: each active label's path and text, each input's, slider's and toggle's value, each
//                       tappable sprite's name, the web view's page, the radar's dots (their colour and place; not the
//                       copy each dot has for its blink, whose ring is hidden)
// It ends when the game quits, or once its input has ended and the time given (default 10 s) has passed. On a fresh data folder
// it writes the device's push token, as the device's push plug-in does.
public static class Host
{
	static readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
	static bool inputEnded;
	static float waitUntil;

	public static int Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "Opening";
		float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 10f;
		Engine.realTime = true;
		new Thread(read) { IsBackground = true }.Start();
		Launch(scene);
		float endAt = -1f;
		while (!Engine.quit && (endAt < 0f || Time.realtimeSinceStartup < endAt)) {
			List<string> keys = apply();
			if (endAt < 0f && inputEnded && lines.IsEmpty) endAt = Math.Max(Time.realtimeSinceStartup, waitUntil) + seconds;
			Engine.Step(1 / 30f);
			foreach (string key in keys) Input.SetKey(key, false);
		}
		Console.WriteLine("[host] " + (Engine.quit ? "quit" : "time up") + " after " + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + " s in scene " + Application.loadedLevelName);
		// The app's end ends its threads too (the game's socket readers among them), as on a device.
		Environment.Exit(0);
		return 0;
	}

	// The app starts on the device (the tests' launch too): the push plug-in writes the device's token on a fresh data folder.
	public static void Launch(string scene)
	{
		if (PlayerPrefs.GetString("device-token", "") == "") PlayerPrefs.SetString("device-token", Guid.NewGuid().ToString("N"));
		Application.LoadLevel(scene);
	}

	static void read()
	{
		string line;
		while ((line = Console.ReadLine()) != null) lines.Enqueue(line);
		inputEnded = true;
	}

	// Applies the lines typed so far, up to a wait or a touch (a finger's state for one frame); gives the keys pressed, to be let
	// go after the frame.
	static List<string> apply()
	{
		List<string> keys = new List<string>();
		string line;
		while (Time.realtimeSinceStartup >= waitUntil && lines.TryDequeue(out line)) {
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("[host] > " + line);
			if (line.StartsWith("wait ")) waitUntil = Time.realtimeSinceStartup + float.Parse(line.Substring(5), CultureInfo.InvariantCulture);
			else if (line.StartsWith("key ")) keys.Add(line.Substring(4).Trim());
			Do(line);
			if (line.StartsWith("touch ")) break;
		}
		return keys;
	}

	// Applies one line of input but a wait (the tests use it too); false when it can't be applied.
	public static bool Do(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		try {
			switch (words[0]) {
			case "click": return click(rest);
			case "type": return type(rest);
			case "touch": touch(rest.Split(' ')); return true;
			case "key": Input.SetKey(rest, true); return true;
			case "page": return page(rest);
			case "push": return push(rest);
			case "wait": return true;
			case "show": show(); return true;
			}
			Console.WriteLine("[host] unknown input: " + words[0]);
		} catch (FormatException) {
			Console.WriteLine("[host] can't read: " + line);
		} catch (IndexOutOfRangeException) {
			Console.WriteLine("[host] can't read: " + line);
		}
		return false;
	}

	// The active object at that name or path ("NAME#K": the K-th of them, in the order the scene made them).
	static GameObject find(string name)
	{
		int k = 1, hash = name.LastIndexOf('#');
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out k)) name = name.Substring(0, hash);
		else k = 1;
		foreach (Transform t in Object.FindObjectsOfType<Transform>())
			if (at(t, name) && --k == 0) return t.gameObject;
		Console.WriteLine("[host] nothing named " + name + " on the screen");
		return null;
	}

	static bool at(Transform t, string path)
	{
		string[] names = path.Split('/');
		for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
			if (t == null || t.name != names[i]) return false;
		return true;
	}

	static string pathOf(Transform t)
	{
		return t.parent == null ? t.name : pathOf(t.parent) + "/" + t.name;
	}

	static bool click(string name)
	{
		GameObject go = find(name);
		if (go == null) return false;
		Collider collider = go.GetComponent<Collider>();
		if (collider == null || !collider.enabled) {
			Console.WriteLine("[host] " + name + " can't be tapped: it has no collider on");
			return false;
		}
		go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	static bool type(string rest)
	{
		string[] words = rest.Split(new[] { ' ' }, 2);
		GameObject go = find(words[0]);
		if (go == null) return false;
		string text = words.Length > 1 ? words[1] : "";
		UIPopupList popup = go.GetComponent<UIPopupList>();
		UIInput input = go.GetComponent<UIInput>();
		if (popup != null) popup.value = text;
		else if (input != null) input.value = text;
		else Console.WriteLine("[host] " + words[0] + " takes no typing");
		return popup != null || input != null;
	}

	static void touch(string[] words)
	{
		int id = int.Parse(words[0]);
		Vector2 at = new Vector2(float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
		List<Touch> touches = new List<Touch>();
		Touch touch = new Touch(id, (TouchPhase)Enum.Parse(typeof(TouchPhase), words[1], true), at);
		for (int i = 0; i < Input.touchCount; i++) {
			Touch t = Input.GetTouch(i);
			if (t.fingerId != id) touches.Add(t);
			else touch.deltaPosition = at - t.position;
		}
		touches.Add(touch);
		Input.SetTouches(touches.ToArray());
	}

	static bool page(string message)
	{
		WebViewObject view = Object.FindObjectOfType<WebViewObject>();
		if (view == null) {
			Console.WriteLine("[host] no web view is open");
			return false;
		}
		view.SendMessageFromPage(message);
		return true;
	}

	static bool push(string text)
	{
		NotificationManager notifications = Object.FindObjectOfType<NotificationManager>();
		if (notifications == null) Console.WriteLine("[host] the game takes no push now");
		else notifications.receiveNotification(text);
		return notifications != null;
	}

	static void show()
	{
		Console.WriteLine("[host] screen of " + Application.loadedLevelName + ":");
		foreach (UILabel label in Object.FindObjectsOfType<UILabel>())
			Console.WriteLine("[host]   " + pathOf(label.transform) + ": " + label.text);
		foreach (UIInput input in Object.FindObjectsOfType<UIInput>())
			Console.WriteLine("[host]   " + pathOf(input.transform) + " (input): " + input.value);
		foreach (UIPopupList popup in Object.FindObjectsOfType<UIPopupList>())
			Console.WriteLine("[host]   " + pathOf(popup.transform) + " (popup): " + popup.value);
		foreach (UIProgressBar slider in Object.FindObjectsOfType<UIProgressBar>())
			Console.WriteLine("[host]   " + pathOf(slider.transform) + " (slider): " + slider.value.ToString(CultureInfo.InvariantCulture));
		foreach (WebViewObject view in Object.FindObjectsOfType<WebViewObject>())
			Console.WriteLine("[host]   web view: " + view.url);
		foreach (UIToggle toggle in Object.FindObjectsOfType<UIToggle>())
			Console.WriteLine("[host]   " + pathOf(toggle.transform) + " (toggle): " + toggle.value);
		foreach (UISprite sprite in Object.FindObjectsOfType<UISprite>())
			if (sprite.GetComponent<Collider>() != null) Console.WriteLine("[host]   " + pathOf(sprite.transform) + " (button): " + sprite.spriteName);
		if (RaderManager.manager != null && RaderManager.manager.mapContainer != null)
			foreach (Transform dot in RaderManager.manager.mapContainer.transform)
				if (dot.gameObject.activeSelf && (dot.childCount == 0 || dot.GetChild(0).gameObject.activeSelf)) Console.WriteLine("[host]   radar dot " + dot.GetComponent<UISprite>().color + ": " + dot.localPosition.x.ToString("0.000", CultureInfo.InvariantCulture) + " " + dot.localPosition.y.ToString("0.000", CultureInfo.InvariantCulture));
	}
}
