// Stand-in for UnityEngine.Camera (Unity 4.x engine): keeps its values; main is the first enabled camera tagged MainCamera;
// points map to the screen by a plain perspective projection.
namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity, aspect and the pixel sizes come from the whole screen whatever rect says,
	/// current is always main rather than the camera now rendering, and Render does nothing.
	/// </summary>
	public sealed class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}
		public static Camera current { get { return main; } }
		public static Camera[] allCameras { get { return FindObjectsOfType<Camera>(); } }

		// Distance from the camera to the screen plane, in pixels, for the vertical field of view.
		float Focal() { return Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f); }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = transform.InverseTransformPoint(position);
			if (orthographic)
			{
				float k = Screen.height / 2f / orthographicSize;
				return new Vector3(Screen.width / 2f + p.x * k, Screen.height / 2f + p.y * k, p.z);
			}
			float z = p.z == 0f ? 0.0001f : p.z;
			return new Vector3(Screen.width / 2f + p.x / z * Focal(), Screen.height / 2f + p.y / z * Focal(), p.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 s = WorldToScreenPoint(position);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float x = position.x - Screen.width / 2f, y = position.y - Screen.height / 2f;
			if (orthographic)
			{
				float k = orthographicSize / (Screen.height / 2f);
				return transform.TransformPoint(new Vector3(x * k, y * k, position.z));
			}
			return transform.TransformPoint(new Vector3(x / Focal() * position.z, y / Focal() * position.z, position.z));
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
		}
		public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z); }
		public Vector3 ViewportToScreenPoint(Vector3 position) { return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z); }
		/// <summary>
		/// The perspective ray starts at the camera's position, unlike Unity, whose ray starts on
		/// the near clip plane.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = transform.position;
			if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.forward);
			Vector3 d = new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, Focal());
			return new Ray(origin, transform.TransformDirection(d));
		}
		public Ray ViewportPointToRay(Vector3 position) { return ScreenPointToRay(ViewportToScreenPoint(position)); }
		public void Render() { }
	}
}
