// Stand-in for UnityEngine.Touch (Unity 4.x engine): one finger on the screen, as the host or a test sets it.
namespace UnityEngine
{
	public struct Touch
	{
		public Touch(int fingerId, TouchPhase phase, Vector2 position)
		{
			this.fingerId = fingerId;
			this.phase = phase;
			this.position = position;
			deltaPosition = Vector2.zero;
			deltaTime = 0f;
			tapCount = 1;
		}

		public int fingerId { get; set; }
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
	}
}
