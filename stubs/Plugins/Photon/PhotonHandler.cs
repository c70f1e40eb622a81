// Stand-in for Photon PUN's PhotonHandler: the hidden object that notes each level loaded (for the scene sync) and, once a
// frame after every object's Update, has this client's views write their state for the others of the room (ten times a
// second, PUN's sendRateOnSerialize), then takes what came from the cloud and sends the callbacks by name to every live
// MonoBehaviour.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class PhotonHandler : MonoBehaviour
{
	const float SEND_INTERVAL = 0.1f;

	static PhotonHandler instance;
	readonly Queue<Action> pending = new Queue<Action>();
	float nextSend;

	internal static void Ensure ()
	{
		if (instance != null) return;
		GameObject go = new GameObject("PhotonMono");
		DontDestroyOnLoad(go);
		instance = go.AddComponent<PhotonHandler>();
	}

	internal static void Enqueue (Action action)
	{
		Ensure();
		instance.pending.Enqueue(action);
	}

	void OnLevelWasLoaded (int level)
	{
		PhotonNetwork.SetLevelInPropsIfSynced(Application.loadedLevelName);
	}

	// After every object's Update: this client's views write their state (at PUN's send rate), then what came is taken.
	void LateUpdate ()
	{
		if (PhotonNetwork.inRoom && Time.realtimeSinceStartup >= nextSend)
		{
			nextSend = Time.realtimeSinceStartup + SEND_INTERVAL;
			PhotonNetwork.SerializeViews();
		}
		for (int n = pending.Count; n > 0; n--)
		{
			pending.Dequeue()();
		}
		PhotonNetwork.Dispatch();
	}

	internal static void SendMonoMessage (string methodName, params object[] args)
	{
		HashSet<MonoBehaviour> seen = new HashSet<MonoBehaviour>();
		foreach (MonoBehaviour mb in FindObjectsOfType<MonoBehaviour>())
		{
			if (seen.Add(mb)) Call(mb, methodName, args, null, false);
		}
	}

	// Calls the method of that name whose parameters fit the arguments (PUN also accepts a trailing
	// PhotonMessageInfo); an exception in it is logged, as the engine does.
	internal static bool Call (MonoBehaviour mb, string methodName, object[] args, PhotonMessageInfo info, bool rpcOnly)
	{
		if (mb == null) return false;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		foreach (MethodInfo m in mb.GetType().GetMethods(flags).Where(m => m.Name == methodName))
		{
			if (rpcOnly && !m.GetCustomAttributes(true).Any(a => a is RPC)) continue;
			ParameterInfo[] ps = m.GetParameters();
			object[] callArgs = args;
			if (ps.Length == args.Length + 1 && info != null && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo))
				callArgs = args.Concat(new object[] { info }).ToArray();
			else if (ps.Length != args.Length)
				continue;
			try { m.Invoke(mb, callArgs); }
			catch (Exception e) { Debug.LogError(e is TargetInvocationException ? e.InnerException : e); }
			return true;
		}
		return false;
	}
}
