// Stand-in for UnityEngine.Animator (Unity 4.x engine): keeps its parameters and the state it was told to play.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		string state = "";
		float stateTime;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }

		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = (int)2166136261;
				foreach (char c in name ?? "") h = (h ^ c) * 16777619;
				return h;
			}
		}

		public void Play(string stateName) { Play(stateName, 0, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		// A state's full name is "Base Layer.<name>", as the engine hashes it for nameHash.
		public void Play(string stateName, int layer, float normalizedTime)
		{
			// The layer argument is ignored: one state is kept for all layers, where Unity tracks
			// each layer apart.
			state = stateName.Contains(".") ? stateName : "Base Layer." + stateName;
			stateTime = Time.time - normalizedTime;
		}
		/// <summary>
		/// The transition duration is ignored: the state switches at once, with no blend as in
		/// Unity.
		/// </summary>
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(state, (Time.time - stateTime) * speed);
		}

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
		public void SetTrigger(string name) { parameters[name] = true; }
		public void ResetTrigger(string name) { parameters.Remove(name); }
		public bool IsParameterSet(string name) { return parameters.ContainsKey(name); }
	}
}
