// Stand-in for Photon PUN's PhotonHandler: the hidden object that delivers the cloud's answers a frame later,
// sends the callbacks by name to every live MonoBehaviour, and runs OnPhotonSerializeView on the views of this client.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class PhotonHandler : MonoBehaviour
{
	static PhotonHandler instance;
	static readonly Queue<Action> pending = new Queue<Action>();

	internal static void Enqueue (Action action)
	{
		if (instance == null)
		{
			GameObject go = new GameObject("PhotonMono");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<PhotonHandler>();
		}
		pending.Enqueue(action);
	}

	internal static void Clear ()
	{
		pending.Clear();
	}

	void Update ()
	{
		for (int n = pending.Count; n > 0 && pending.Count > 0; n--)
		{
			pending.Dequeue()();
		}
		if (PhotonNetwork.inRoom) SerializeViews();
	}

	void SerializeViews ()
	{
		foreach (PhotonView view in FindObjectsOfType<PhotonView>())
		{
			if (!view.isMine) continue;
			PhotonStream stream = new PhotonStream(true, null);
			PhotonMessageInfo info = new PhotonMessageInfo(Time.time, view);
			foreach (MonoBehaviour mb in view.gameObject.GetComponents<MonoBehaviour>())
			{
				Call(mb, "OnPhotonSerializeView", new object[] { stream, info }, null, false);
			}
		}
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
