// Stand-in for UnityEngine.Time (Unity 4.x engine): the clock follows Engine.Step.
namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get { return time - levelLoadedAt; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		/// <summary>
		/// fixedTime simply equals time in this stub, while Unity's fixedTime advances in
		/// fixedDeltaTime steps with each FixedUpdate.
		/// </summary>
		public static float fixedTime { get { return time; } }
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static int frameCount { get; private set; }
		public static float timeScale
		{
			get { return scale; }
			set { scale = value < 0f ? 0f : value; }
		}
		static float levelLoadedAt;

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			realtimeSinceStartup += dt;
			deltaTime = dt * scale;
			time += deltaTime;
		}

		internal static void LevelLoaded() { levelLoadedAt = time; }

		internal static void Reset()
		{
			time = deltaTime = unscaledDeltaTime = unscaledTime = realtimeSinceStartup = levelLoadedAt = 0f;
			frameCount = 0;
			scale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
