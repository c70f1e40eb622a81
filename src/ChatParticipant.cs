/*
 * Spawns the prefab under the shared HUD root, makes it follow this object and registers with the
 * chat manager if one exists; with no HUD root the component removes itself.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Examples/Chat Participant")]
public class ChatParticipant : MonoBehaviour
{
    public GameObject prefab;
    public Transform lookAt;

    HUDText mText;

    public HUDText hudText { get { return mText; } }

    void Start()
    {
        if (HUDRoot.go == null)
        {
            Destroy(this);
            return;
        }

        GameObject go = NGUITools.AddChild(HUDRoot.go, prefab);
        // Null if the prefab has no HUDText child, so hudText users must check.
        mText = go.GetComponentInChildren<HUDText>();

        go.AddComponent<UIFollowTarget>().target = transform;

        if (ChatManager.instance != null)
            ChatManager.instance.AddParticipant(this);
    }
}
