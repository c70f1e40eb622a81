using UnityEngine;
using System.Collections;


namespace MMT
{
	/// <summary>
	/// Mobile movie manager.  Required once and only once per scene.
	/// </summary>
	public class MobileMovieManager : MonoBehaviour
	{
		public static MobileMovieManager Instance;



		void Awake()
		{
			Instance = this;
		}



		void OnDestroy()
		{
			Instance = null;
		}



		void OnEnable()
		{
			StartCoroutine("DecodeCoroutine");
		}



		void OnDisable()
		{
			StopCoroutine("DecodeCoroutine");
		}



		/// <summary>
		/// Issues the texture update plugin event at the end of every frame.
		/// </summary>
		/// <returns>The <see cref="IEnumerator"/></returns>
		IEnumerator DecodeCoroutine()
		{
			while(true)
			{
				// Issues the event after the frame has rendered. Starting by name is what lets
				// OnDisable stop it by name.
				yield return new WaitForEndOfFrame();
				GL.IssuePluginEvent(7);
			}
		}
	}
}
