using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in runs a game MonoBehaviour as the engine would.
public class EngineRunsGameCodeTests : EngineTest
{
	[Fact]
	public void ThreadUtil_RunsAHandlerFromAnotherThreadOnTheNextFrame()
	{
		ThreadUtil.Initialize();
		Assert.NotNull(GameObject.Find("ThreadUtil"));
		Engine.Step();
		int main = Thread.CurrentThread.ManagedThreadId, ranOn = 0, runs = 0;
		var worker = new Thread(() => {
			ThreadUtil.Handle(() => { ranOn = Thread.CurrentThread.ManagedThreadId; runs++; }, "once");
			ThreadUtil.Handle(() => runs++, "once");
		});
		worker.Start();
		worker.Join();
		Assert.Equal(0, runs);
		Engine.Step();
		Assert.Equal(1, runs);
		Assert.Equal(main, ranOn);
	}
}

// The engine stand-in's physics: rays and triggers against the colliders' bounds.
public class EnginePhysicsTests : EngineTest
{
	class TriggerLog : MonoBehaviour
	{
		public List<string> calls = new List<string>();
		void OnTriggerEnter(Collider other) { calls.Add("enter " + other.name); }
		void OnTriggerExit(Collider other) { calls.Add("exit " + other.name); }
	}

	static BoxCollider box(string name, Vector3 position)
	{
		BoxCollider c = new GameObject(name).AddComponent<BoxCollider>();
		c.transform.position = position;
		return c;
	}

	[Fact]
	public void ARayFromTheCameraHitsTheBoxesInTheMaskAndDistanceNearestFirst()
	{
		Camera camera = new GameObject("camera").AddComponent<Camera>();
		camera.transform.position = new Vector3(0f, 0f, -10f);
		camera.transform.rotation = Quaternion.Euler(0f, 5f, 0f);
		BoxCollider near = box("near", new Vector3(1f, 1f, 0f)), far = box("far", new Vector3(2f, 2f, 10f));
		Ray ray = camera.ScreenPointToRay(camera.WorldToScreenPoint(near.transform.position));
		Collider[] hit(float distance) => Array.ConvertAll(Physics.RaycastAll(ray, distance), h => h.collider);

		Assert.True(near.Raycast(ray, out RaycastHit h, 100f));
		Assert.Equal(new Vector3(0f, 0f, -1f), h.normal);
		Assert.Equal(-0.5f, h.point.z, 3);
		Assert.Equal((h.point - camera.transform.position).magnitude, h.distance, 3);
		Assert.Equal(new Collider[] { near, far }, hit(Mathf.Infinity));
		Assert.Equal(new Collider[] { far }, Physics.OverlapSphere(new Vector3(2f, 2f, 11f), 0.6f));

		near.gameObject.layer = 2;
		Assert.Equal(new Collider[] { far }, hit(Mathf.Infinity));
		Assert.Empty(hit(15f));
		far.enabled = false;
		Assert.Empty(hit(Mathf.Infinity));
		Assert.False(far.Raycast(ray, out h, 100f));
	}

	[Fact]
	public void ABodyGetsOnTriggerEnterAndExitAsItMovesThroughATrigger()
	{
		SphereCollider door = new GameObject("door").AddComponent<SphereCollider>();
		door.isTrigger = true;
		door.transform.position = new Vector3(0f, 0f, 5f);
		GameObject body = new GameObject("body", typeof(CapsuleCollider), typeof(TriggerLog));
		List<string> calls = body.GetComponent<TriggerLog>().calls;
		Engine.Step();
		Assert.Empty(calls);

		body.transform.position = new Vector3(0f, 0f, 4f);
		Engine.Step();
		Engine.Step();
		Assert.Equal(new[] { "enter door" }, calls);
		body.transform.position = new Vector3(0f, 0f, 7f);
		Engine.Step();
		Assert.Equal(new[] { "enter door", "exit door" }, calls);
		body.transform.position = door.transform.position;
		Engine.Step();
		door.enabled = false;
		Engine.Step();
		Assert.Equal(new[] { "enter door", "exit door", "enter door", "exit door" }, calls);
	}
}
