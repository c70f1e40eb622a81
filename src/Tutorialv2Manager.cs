/*
 * Runs the numbered tutorial steps. Each call to Tutorial narrows what the player may tap through
 * the FingerManager tap level and shows the step's text. In most steps it also dims the screen
 * while keeping chosen controls above the dimming. It then waits, through a per-frame condition
 * coroutine, a distance coroutine or a FingerManager listener, before removing the overlay,
 * resetting input and calling the step's delegate. The camera work, the indicator and the fuel and
 * skill locks are prepared only in tutorial mode. Reset moves the player and camera back to a
 * marked point behind a blackout.
 */
using UnityEngine;
using System.Collections;

public class Tutorialv2Manager : MonoBehaviour {

    private Tutorialv2.CameraWorkv2 cameraWork;
    /// <summary>
    /// Created in Initialize, so it stays null outside tutorial mode.
    /// </summary>
    public static Indicatorv2 indicator;

    private bool isCameraStopping = false;
    private bool isFuelLocking = false;
    /// <summary>
    /// True from step 9 until the dodge listener fires; tutorial9 stops polling once it is false.
    /// </summary>
    private bool isDodgeTutorialing = false;

    /// <summary>
    /// Prefab handed to ScreenUtil.blackOut during Reset.
    /// </summary>
    public GameObject blackPrehab;

    public GameObject fingerManager = null;
    public GameObject mainCamera = null;
    /// <summary>
    /// Marker objects whose transforms resetTo copies for points 1 and 2.
    /// </summary>
    public GameObject t1player = null;
    public GameObject t1camera = null;
    public GameObject t2player = null;
    public GameObject t2camera = null;
    /// <summary>
    /// Controls drawn above the dimmed screen through BlackScreen.ForceDeeperThan in the steps that
    /// use them.
    /// </summary>
    public GameObject jog = null;
    public GameObject jog_shadow = null;
    public GameObject r_btn_attack = null;
    public GameObject frame = null;
    public GameObject reset = null;

    /// <summary>
    /// Target alpha and fade time shared by every FadeIn and Dismiss call in this class.
    /// </summary>
    public static float BLACK_SCREEN_ALPHA = 0.5f;
    public static float BLACK_SCREEN_INTERVAL = 0.5f;

    /// <summary>
    /// Set in Start whatever the mode, so other code can reach this instance.
    /// </summary>
    public static Tutorialv2Manager manager = null;

    // Use this for initialization
    void Start () {
        // Initialize runs only in tutorial mode; otherwise the locks and the camera work are never
        // set up.
        manager = this;
        if (GameManager.manager.isTutorial) {
            Initialize();
        }
    }

    private void Initialize() {
        cameraWork = Tutorialv2.CameraWorkv2.Create(this.gameObject);
        cameraWork.Initialize(this.mainCamera);
        indicator = Indicatorv2.Create(this.gameObject);

        // Gas is pinned at 10 each frame until step 3 releases it, and the skill gauge stops
        // updating.
        this.setFuelLocking(true, 10f);
        this.setSkillLocking(true);
        isDodgeTutorialing = false;
    }

    // Update is called once per frame
    void Update () {

    }

    public delegate void TutorialDelegate();
    public delegate bool TutorialCondition();

    /// <summary>
    /// type picks the step, del runs once the step is complete, and tutorialStr2 is used only by
    /// the dodge steps.
    /// </summary>
    public void Tutorial(int type, string tutorialStr, TutorialDelegate del, string tutorialStr2 = "") {
        Debug.Log("Tutorial No: " + type);
        // Saved before the step narrows input so its completion handler can restore it; the dodge
        // step ends at ALL instead.
        var fromTapLevel = FingerManager.manager.GetTapLevel();

        switch (type) {
            case 0:
                this.setTapLevel(FingerManager.TapLevel.PAD);
                BlackScreen.FadeIn(BLACK_SCREEN_INTERVAL, 0f, BLACK_SCREEN_ALPHA);
                BlackScreen.ForceDeeperThan(jog);
                BlackScreen.ForceDeeperThan(jog_shadow);
                TutorialEffectManager.ShowTutorial(type, tutorialStr);
                // Done once the player is more than 1 unit, in a straight line, from where the
                // step started.
                StartCoroutine(moveObserve(Player.myPlayer.gameObject, 1f, delegate { // 1m・・・
                    TutorialEffectManager.DismissTutorial(false);
                    BlackScreen.Dismiss(BLACK_SCREEN_INTERVAL, 0f);
                    this.setTapLevel(fromTapLevel);
                    del();
                }));
                break;
            case 1:
                // Input is shut off, anchors are released and motion is stopped, so the player
                // drops to the ground before the camera part begins.
                this.setTapLevel(FingerManager.TapLevel.NOTHING);
                Player.myPlayer.anchorManager.ApartAll();
                Player.myPlayer.velocity = Vector3.zero;
                StartCoroutine(simpleObserve(delegate {
                    return Player.myPlayer.isOnGround;
                },
                delegate {
                    SimpleTimer.setTimer(1f, delegate { // 1秒後
                        setTapLevel(FingerManager.TapLevel.ROTATION);
                        TutorialEffectManager.ShowTutorial(type, tutorialStr);
                        BlackScreen.FadeIn(BLACK_SCREEN_INTERVAL, 0f, BLACK_SCREEN_ALPHA);
                        // Completes when the camera, not the player, has moved more than 2 units.
                        StartCoroutine(moveObserve(Camera.main.gameObject, 2f, delegate { // 2m旋回で
                            TutorialEffectManager.DismissTutorial(false);
                            BlackScreen.Dismiss(BLACK_SCREEN_INTERVAL, 0f);
                            this.setTapLevel(fromTapLevel);
                            del();
                        }));
                    });
                }));
                break;
            case 2:
                this.setTapLevel(FingerManager.TapLevel.ANCHOR);
                TutorialEffectManager.ShowTutorial(type, tutorialStr);
                BlackScreen.FadeIn(BLACK_SCREEN_INTERVAL, 0f, BLACK_SCREEN_ALPHA);
                StartCoroutine(simpleObserve(delegate {
                    return Player.myPlayer.anchorManager.isMainAnchorAttached();
                }, delegate {
                    TutorialEffectManager.DismissTutorial(false);
                    BlackScreen.Dismiss(BLACK_SCREEN_INTERVAL, 0f);
                    this.setTapLevel(fromTapLevel);
                    del();
                })); // アンカー刺さったら
                break;
            case 3:
                this.setTapLevel(FingerManager.TapLevel.PAD);
                TutorialEffectManager.ShowTutorial(type, tutorialStr);
                BlackScreen.FadeIn(BLACK_SCREEN_INTERVAL, 0f, BLACK_SCREEN_ALPHA);
                BlackScreen.ForceDeeperThan(jog);
                BlackScreen.ForceDeeperThan(jog_shadow);
                StartCoroutine(moveObserve(Player.myPlayer.gameObject, 1f, delegate { // 1m移動したら
                    TutorialEffectManager.DismissTutorial(false);
                    BlackScreen.Dismiss(BLACK_SCREEN_INTERVAL, 0f);
                    // Releases the fuel lock and sets gas to 10, which now drains with use.
                    this.setFuelLocking(false, 10f);
                    FuelManager.gasLeft = 10f;
                    this.setTapLevel(fromTapLevel);
                    del();
                    // Keeps watching after del has run; if the gas runs out during the tutorial,
                    // the pointer manager is told "bombe_empty".
                    StartCoroutine(simpleObserve(delegate {
                        return (!FuelManager.isVMGAvailable);
                    }, delegate {
                        if (GameManager.manager.isTutorial) {
                            TutorialPointerManager.manager.tutorialListener("bombe_empty");
                        }
                        return;
                    }));
                }));
                break;
            case 4: // Attack Tutorial
                this.setTapLevel(FingerManager.TapLevel.ACTION);
                TutorialEffectManager.ShowTutorial(type, tutorialStr);
                BlackScreen.FadeIn(BLACK_SCREEN_INTERVAL, 0f, BLACK_SCREEN_ALPHA);
                BlackScreen.ForceDeeperThan(r_btn_attack);
                BlackScreen.ForceDeeperThan(frame);
                StartCoroutine(simpleObserve(delegate {
                    // Completes as soon as gasLeft exceeds 1, a check that is also made on the
                    // frame the coroutine starts.
                    if (FuelManager.gasLeft > 1f) {
                        return true;
                    } else {
                        return false;
                    }
                }, delegate {
                    TutorialEffectManager.DismissTutorial(false);
                    BlackScreen.Dismiss(BLACK_SCREEN_INTERVAL, 0f);
                    this.setTapLevel(fromTapLevel);
                    del();
                }));
                break;
            case 5: // focus autolock tutorial
                this.setTapLevel(FingerManager.TapLevel.FOCUS);
                TutorialEffectManager.ShowTutorial(type, tutorialStr);
                BlackScreen.FadeIn(BLACK_SCREEN_INTERVAL, 0f, BLACK_SCREEN_ALPHA);
                BlackScreen.ForceDeeperThan(this.reset);
                BlackScreen.ForceDeeperThan(this.frame);
                StartCoroutine(simpleObserve(delegate {
                    // Completes once the camera has an autolock target.
                    if (CameraWork.autolockTarget != null) {
                        return true;
                    } else {
                        return false;
                    }
                }, delegate {
                    TutorialEffectManager.DismissTutorial(false);
                    BlackScreen.Dismiss(BLACK_SCREEN_INTERVAL, 0f);
                    this.setTapLevel(fromTapLevel);
                    del();
                }));
                break;
            case 6:
                this.setTapLevel(FingerManager.TapLevel.ATTACK);
                TutorialEffectManager.ShowTutorial(type, tutorialStr);
                BlackScreen.FadeIn(BLACK_SCREEN_INTERVAL, 0f, BLACK_SCREEN_ALPHA);
                BlackScreen.ForceDeeperThan(this.r_btn_attack);
                BlackScreen.ForceDeeperThan(this.frame);
                // Completion comes from FingerManager's attack callback rather than a coroutine,
                // and the handler removes that listener first.
                FingerManager.manager.SetAttackListener(delegate {
                    FingerManager.manager.RemoveAttackListener();
                    TutorialEffectManager.DismissTutorial(false);
                    BlackScreen.Dismiss(BLACK_SCREEN_INTERVAL, 0f);
                    this.setTapLevel(fromTapLevel);
                    del();
                });
                break;
            case 7:
                // This step does not dim the screen, so its handler does not dismiss BlackScreen.
                this.setTapLevel(FingerManager.TapLevel.ANCHOR);
                TutorialEffectManager.ShowTutorial(type, tutorialStr);
                StartCoroutine(simpleObserve(delegate {
                    if (Player.myPlayer.anchorManager.getAnchoredKyojinMarker() != null) {
                        return true;
                    }
                    return false;
                }, delegate {
                    TutorialEffectManager.DismissTutorial(false);
                    this.setTapLevel(fromTapLevel);
                    del();
                }));
                break;
            case 8:
                this.setTapLevel(FingerManager.TapLevel.ATTACK);
                TutorialEffectManager.ShowTutorial(type, tutorialStr);
                BlackScreen.FadeIn(BLACK_SCREEN_INTERVAL, 0f, BLACK_SCREEN_ALPHA);
                BlackScreen.ForceDeeperThan(this.r_btn_attack);
                BlackScreen.ForceDeeperThan(this.frame);
                FingerManager.manager.SetAttackListener(delegate {
                    FingerManager.manager.RemoveAttackListener();
                    TutorialEffectManager.DismissTutorial(false);
                    BlackScreen.Dismiss(BLACK_SCREEN_INTERVAL, 0f);
                    this.setTapLevel(fromTapLevel);
                    del();
                });
                break;
            case 9: // Dodge
                // The screen is dimmed once here. Steps 100 and 101 only re-layer controls above
                // that dimming, and they may hand control back and forth until a dodge is done.
                BlackScreen.FadeIn(BLACK_SCREEN_INTERVAL, 0f, BLACK_SCREEN_ALPHA);
                this.isDodgeTutorialing = true;
                // A jog at rest (magnitude ≤ 0.01) starts with step 100, which asks for the pad;
                // otherwise step 101 asks for the dodge directly.
                if (FingerManager.jogVector.magnitude <= 0.01f) {
                    Tutorial(100, tutorialStr, del, tutorialStr2);
                } else {
                    Tutorial(101, tutorialStr, del, tutorialStr2);
                }
                break;

            case 100:
                // Returns previously raised controls to normal depth before raising the jog pad.
                BlackScreen.RestoreDepth();
                this.setTapLevel(FingerManager.TapLevel.PAD);
                BlackScreen.ForceDeeperThan(this.jog);
                BlackScreen.ForceDeeperThan(this.jog_shadow);
                // Reuses the step 3 effect with this step's text.
                TutorialEffectManager.ShowTutorial(3, tutorialStr);
                // Clears any dodge listener set by step 101 before waiting for the pad.
                FingerManager.manager.RemoveDodgeListener();
                StartCoroutine(simpleObserve(delegate {
                    if (FingerManager.jogVector.magnitude > 0.01f) {
                        return true;
                    } else {
                        return false;
                    }
                }, delegate {
                    // Passes true, as tutorial9 also does, when handing over between steps 100 and
                    // 101.
                    TutorialEffectManager.DismissTutorial(true);
                    Tutorial(101, tutorialStr, del, tutorialStr2);
                }));
                break;

            case 101:
                BlackScreen.RestoreDepth();
                this.setTapLevel(FingerManager.TapLevel.WITHOUT_FOCUS);
                BlackScreen.ForceDeeperThan(this.r_btn_attack);
                BlackScreen.ForceDeeperThan(this.frame);
                TutorialEffectManager.ShowTutorial(6, tutorialStr2);
                // Polls every frame for the jog being released, which sends the player back to
                // step 100.
                StartCoroutine(tutorial9(tutorialStr, del, tutorialStr2));
                // A dodge completes the whole of step 9: it ends the polling through
                // isDodgeTutorialing and opens input to ALL rather than restoring the earlier
                // level.
                FingerManager.manager.SetDodgeListener(delegate {
                    isDodgeTutorialing = false;
                    FingerManager.manager.RemoveDodgeListener();
                    TutorialEffectManager.DismissTutorial(false);
                    BlackScreen.Dismiss(BLACK_SCREEN_INTERVAL, 0f);
                    this.setTapLevel(FingerManager.TapLevel.ALL);
                    del();
                });
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Runs alongside step 101's dodge listener. It ends on its own once the dodge clears
    /// isDodgeTutorialing, or after one hand-off to step 100.
    /// </summary>
    IEnumerator tutorial9(string tutorialStr, TutorialDelegate del, string tutorialStr2) {
        while (true) {
            if (!isDodgeTutorialing) { 
                break;
            } else if (FingerManager.jogVector.magnitude <= 0.01f) {
                TutorialEffectManager.DismissTutorial(true);
                FingerManager.manager.RemoveDodgeListener();
                Tutorial(100, tutorialStr, del, tutorialStr2);
                break;
            }
            yield return null;
        }
    }
    /// <summary>
    /// ブロック無しでタップできる場所を変更する
    /// </summary>
    public void Block(bool isblock) {
        // true allows no taps, and false allows all.
        if (isblock) {
            this.setTapLevel(FingerManager.TapLevel.NOTHING);
        } else {
            this.setTapLevel(FingerManager.TapLevel.ALL);
        }
    }

    /// <summary>
    /// 座標戻し
    /// </summary>
    public void Reset(int point, TutorialDelegate callback = null) {
        // Anchors are released first so the player can fall; the reset then waits until the player
        // is grounded, with input off.
        Player.myPlayer.anchorManager.ApartAll();

        var oldTapLv = FingerManager.manager.GetTapLevel();
        this.setTapLevel(FingerManager.TapLevel.NOTHING);

        StartCoroutine(simpleObserve(delegate {
            if (Player.myPlayer.isOnGround) {
                return true;
            }
            return false;
        },
        delegate {
            // The move happens inside the blackout callback, so it is hidden. Input and the
            // callback are restored right after the fade-out is requested.
            ScreenUtil.blackOut(this.blackPrehab, 1f, 0f, delegate {
                resetPos(point);
                ScreenUtil.dismissBlackOut(0.5f, 0f);
                this.setTapLevel(oldTapLv);
                if (callback != null) {
                    callback();
                }
            }, 100);
        }));
    }

    void resetPos(int point) {
        // Only points 1 and 2 exist. Any other value logs a warning and nothing moves, though
        // Reset still restores input and calls back.
        switch(point) {
            case 1:
                resetTo(this.t1player, this.t1camera);
                break;
            case 2:
                resetTo(this.t2player, this.t2camera);
                break;
            default:
                Debug.LogWarning("Unknown position!");
                break;
        }
    }

    private void resetTo(GameObject playerpos, GameObject camerapos) {
        Player.myPlayer.gameObject.transform.position = playerpos.transform.position;
        Player.myPlayer.gameObject.transform.rotation = playerpos.transform.rotation;
        Camera.main.gameObject.transform.position = camerapos.transform.position;
        Camera.main.gameObject.transform.rotation = camerapos.transform.rotation;
        // Velocity is cleared so the player does not carry motion from before the reset.
        Player.myPlayer.velocity = Vector3.zero;

        CameraWork.viewRotation.y = 0.9f;
        CameraWork.resetRotation();
    }

    /// <summary>
    /// Public entry for other scripts; both forms go to the FingerManager on the fingerManager
    /// object.
    /// </summary>
    public void SetTapLevel(FingerManager.TapLevel tapLevel) {
        this.setTapLevel(tapLevel);
    }

    private void setTapLevel(FingerManager.TapLevel tapLevel) {
        this.fingerManager.GetComponent<FingerManager>().SetTapLevel(tapLevel);
    }

    /// <summary>
    /// The condition is checked before the first yield. When it already holds, the callback runs
    /// inside the StartCoroutine call; otherwise it is checked once per frame.
    /// </summary>
    private IEnumerator simpleObserve(TutorialCondition flag, TutorialDelegate onFlagDel) {
        while (true) {
            if (flag()) {
                onFlagDel();
                yield break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Measures straight-line distance from the start position, not the path taken: moving 0.6
    /// forward and 0.6 back never exceeds a distance of 1.
    /// </summary>
    private IEnumerator moveObserve(GameObject obj, float distance, TutorialDelegate onMovedDel) {
        Vector3 firstPos = obj.transform.position;
        while (true) {
            Vector3 pos = obj.transform.position;
            float nowDis = (firstPos - pos).magnitude;
            if (nowDis > distance) {
                onMovedDel();
                yield break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// With isEnableSkill false, SkillManager.Update returns at once, freezing the gauge.
    /// </summary>
    void setSkillLocking(bool islock) {
        if (islock) {
            SkillManager.manager.isEnableSkill = false;
        } else {
            SkillManager.manager.isEnableSkill = true;
        }
    }

    /// <summary>
    /// Unlocking only clears the flag; fuelLock sees it on its next frame and ends.
    /// </summary>
    void setFuelLocking(bool islock, float left = 10f) {
        if (islock) {
            isFuelLocking = true;
            StartCoroutine(fuelLock(left));
        } else {
            isFuelLocking = false;
        }
    }

    /// <summary>
    /// Rewrites gasLeft every frame, overriding FuelManager's drain while the flag stays set.
    /// </summary>
    IEnumerator fuelLock(float left) {
        while (isFuelLocking) {
            FuelManager.gasLeft = left;
            yield return null;
        }
    }
}
