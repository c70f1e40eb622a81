/*
 * Holds snapshot camera settings for NGUI; because it runs in edit mode, Start forces the object's
 * tag to EditorOnly.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/Internal/Snapshot Point")]
public class UISnapshotPoint : MonoBehaviour
{
    public bool isOrthographic = true;
    public float nearClip = -100f;
    public float farClip = 100f;
    [Range(10f, 80f)] public int fieldOfView = 35;
    public float orthoSize = 30f;
    void Start () 
    { 
		if (tag != "EditorOnly") tag = "EditorOnly";
	}

}
