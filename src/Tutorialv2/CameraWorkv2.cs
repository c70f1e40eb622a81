/*
 * Freezes a camera in place: StopCamera records its pose, and a coroutine rewrites that pose every
 * frame until ResumeCamera clears the flag. Initialize must run before StopCamera, or mainCamera
 * is null.
 */
using UnityEngine;
using System.Collections;

namespace Tutorialv2{
	public class CameraWorkv2 : MonoBehaviour {
		bool isCameraStopping = false;
		GameObject mainCamera;

		public static CameraWorkv2 Create(GameObject parent)
		{
			CameraWorkv2 cw = parent.AddComponent<CameraWorkv2> ();
			return cw;
		}

		public void Initialize (GameObject maincamera) {
			mainCamera = maincamera;
		}

		public void StopCamera()
		{
			isCameraStopping = true;
			StartCoroutine (stopCameraC ());
		}

		public void ResumeCamera()
		{
			isCameraStopping = false;
		}

		private IEnumerator stopCameraC()
		{
			Vector3 cameraPos = mainCamera.transform.position;
			Quaternion cameraRot = mainCamera.transform.rotation;

			// The flag is checked once per frame, so a resume takes effect on the next frame.
			while (isCameraStopping) {
				mainCamera.transform.position = cameraPos;
				mainCamera.transform.rotation = cameraRot;

				yield return null;
			}
		}
	}
}
