/*
 * Plays queued messages one at a time. Show wraps each message in an action that instantiates the
 * effect prefab and sets its text. After four seconds that action destroys the effect and its blue
 * companion object, then runs the next queued action. The queue and nowPlaying are static, so they
 * are shared by every call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TitanDownEffect : MonoBehaviour {

    public string message;

    const float Duration = 4.0f;

    public static void Show(string message) {

        Debug.Log("[TitanDownEffect] prev-message : " + message);

        var thisMessage = "" + message;

        if (effects == null)
            effects = new Queue<Action>();

        effects.Enqueue(() => {
            var effect = ((GameObject)Instantiate(
                     (GameObject)Resources.Load("Outdoor/TitanDownEffect")))
                    .GetComponent<TitanDownEffect>();
            Debug.Log("[TitanDownEffect] message : " + thisMessage);

            effect.message = thisMessage;
            nowPlaying = effect;

            SimpleTimer.setTimer(Duration, () => {
                GameObject.Destroy(effect.gameObject);
                GameObject.Destroy(effect.blueEffect);
                nowPlaying = null;
                Next();
            });
        });

        // 暗転がなくて次のエフェクトの登録が一個だけならすぐに行く
        if (effects.Count == 1 &&
            nowPlaying == null) {
            Next();
        }
    }

    private static void Next() {
        if (effects.Count != 0)
            effects.Dequeue()();
    }
    private static Queue<Action> effects;
    private static TitanDownEffect nowPlaying;

    private GameObject blueEffect;

    /// <summary>
    /// This runs after the queued action assigns message, so the label shows that text and is typed
    /// out.
    /// </summary>
    void Start() {
        blueEffect = ((GameObject)Instantiate(
            (GameObject)Resources.Load("Outdoor/BlueEffect")));
        transform
            .FindChild("Label")
            .gameObject
            .GetComponent<UILabel>()
            .text = message;
        ScreenUtil.typeUILabel(transform.FindChild("Label").gameObject, 0.1f);
    }

    void Update() {

    }
}
