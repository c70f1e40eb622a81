/*
 * Runs actions on Unity's main thread. Handle enqueues work under a lock from any thread, and
 * Update on the single ThreadUtil object drains the queue every frame, logging any exception and
 * moving on.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ThreadUtil : MonoBehaviour
{
	public class Handler
	{
		public Action method;
	}
	private static ThreadUtil instance;
	private Queue<Handler> list;
	public List<string> keylist;

	public int queue;



	public static bool initialized
	{
		// The check looks for a scene object named "ThreadUtil", so Initialize creates at most one
		// while that object exists. Handle depends on instance, so Initialize must run first.
		get{ return GameObject.Find("ThreadUtil") != null; }
	}

	public static void Initialize()
	{
		if (!initialized) {
			Debug.Log ("[ThreadUtil] initialized.");
			instance = new GameObject () { name = "ThreadUtil" }.AddComponent<ThreadUtil>();
		}
	}

	void Awake ()
	{
		list = new Queue<Handler>();
		keylist = new List<string>();
	}

	// Update
	void Update()
	{
		queue = list.Count;
		while (list.Count != 0) {
			Handler handler;
			lock (list) handler = list.Dequeue ();
			if (handler == null)
				continue;

			try {
				handler.method.Invoke ();
			} catch (Exception e) {
				Debug.LogError ("[Thread Util] method invoke failed. : " + e.ToString ());
			}
		}
		// Keys are cleared after each drain, so a uniqueKey blocks duplicates only until the next
		// frame has run.
		lock (list) keylist.Clear();
	}

	public static void Handle(Action handler, string uniqueKey = null)
	{
		Handler h = new Handler ();
		h.method = () => {
			handler();
		};
		// Reader threads call this while Update dequeues on the main thread.
		lock (instance.list) {
			if (uniqueKey != null) {
				// A second Handle with the same key before the next drain is dropped silently; the
				// first action queued under that key is kept.
				if (instance.keylist.Contains(uniqueKey)) {
					return;
				}
				instance.keylist.Add (uniqueKey);
			}
			instance.list.Enqueue(h);
		}
	}
}
