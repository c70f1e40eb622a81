// Stand-in for UnityEngine.AnimatorStateInfo (Unity 4.x engine): the state an Animator plays and how far it is.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		readonly string stateName;
		readonly float playedFor;

		internal AnimatorStateInfo(string stateName, float playedFor)
		{
			this.stateName = stateName;
			this.playedFor = playedFor;
		}

		public int nameHash { get { return Animator.StringToHash(stateName); } }
		public float normalizedTime { get { return playedFor; } }
		public float length { get { return 1f; } }
		public bool IsName(string name)
		{
			return name == stateName || (stateName != null && stateName.EndsWith("." + name));
		}
	}
}
