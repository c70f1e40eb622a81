/*
 * Plays a labelled sequence of subtitle scripts one at a time, mixing spoken lines with tutorial
 * commands. playSubtitle finds the subtitle, adds a fresh instance on a new GameObject named
 * SubtitleManager and starts nextTalk after the delay. nextTalk handles one script, and goNext
 * schedules the next on SimpleTimer until the scripts run out or willStop is set; end then runs
 * the callback and destroys the object. playingSubtitle holds the latest instance and isFreeze is
 * shared by all; blackObj's click handler calls forceNext.
 */
using UnityEngine;
using System.Collections.Generic;

public class SubtitleManager : MonoBehaviour {
    public static SubtitleManager playingSubtitle;
    public static List<Story.GameSubTitle> subtitleLists;
    static bool isFreeze;
    public Story.GameSubTitle selectedSubTitles;
    public int subtitleIndex;
    bool willStop;
    /// <summary>
    /// Extra seconds added after each spoken line before the next script runs.
    /// </summary>
    public static float SUBTITLE_TIME_OFFSET = 0.2f;

    public delegate void OnFinishedSubtitle();
    OnFinishedSubtitle del;

    /// <summary>
    /// Any lookup failure, including no match, is only logged, and the first match in list order is
    /// used. Stopping the previous instance only sets its willStop, so it ends at its next goNext
    /// or forceNext, not at once.
    /// </summary>
    public static void playSubtitle(string labelName, float delay = 0f, bool shutDownPrevSubtitle = false, OnFinishedSubtitle del = null, int index = 0) {
        Story.GameSubTitle subtitle;
        try {
            subtitle = contains(subtitleLists, labelName)[0];
        }
        catch {
            Debug.LogWarning("subtitle [" + labelName + "] could not be found (LENGTH:" + subtitleLists.Count + ")");
            return;
        }
        if (playingSubtitle != null && shutDownPrevSubtitle) {
            playingSubtitle.willStop = true;
        }
        if (isFreeze && shutDownPrevSubtitle) {
            setFreeze(false);
        }
        GameObject init = new GameObject();
        init.name = "SubtitleManager";
        SubtitleManager manager = init.AddComponent<SubtitleManager>();
        manager.willStop = false;
        manager.subtitleIndex = index;
        manager.del = del;
        manager.selectedSubTitles = subtitle;
        playingSubtitle = manager;
        SimpleTimer.setTimer(delay, manager.nextTalk);
    }


    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {
    }

    /// <summary>
    /// Matches labels that agree with word over their common length and differ in length by at most
    /// one. For word "intro", "intro1" matches (gap 1), "intr" matches, and "intro12" does not (gap
    /// 2).
    /// </summary>
    static List<Story.GameSubTitle> contains(List<Story.GameSubTitle> list, string word) {
        List<Story.GameSubTitle> subTitleList = new List<Story.GameSubTitle>();
        foreach (var n in list) {
            var a = n.label.Substring(0, Mathf.Min(n.label.Length, word.Length));
            var b = word.Substring(0, Mathf.Min(n.label.Length, word.Length));
            if (a.StartsWith(b) && Mathf.Abs(n.label.Length - word.Length) <= 1) {
                subTitleList.Add(n);
            }
        }
        return subTitleList;
    }
    public void forceNext() {
        MonoBehaviour.print("force");
        MessageManager.RemoveAll();
        SimpleTimer.dismissTimer(nextTalk);
        // goNext has already advanced subtitleIndex, so this plays the pending script at once
        // instead of waiting out the cancelled timer.
        if (subtitleIndex < selectedSubTitles.scripts.Count && !willStop) {
            nextTalk();
        } else {
            end();
        }
    }

    /// <summary>
    /// Joins strs from index onward with single spaces; for ["do","title","A","B@C"] and index 2 it
    /// returns "A B@C". index must be inside the array.
    /// </summary>
    string combineTermFrom(string[] strs, int index) {
        string str = strs[index];
        index++;
        for (; index < strs.Length; index++) {
            str += " " + strs[index];
        }
        return str;
    }

    void nextTalk() {
        Story.GameSubTitle.Script script = selectedSubTitles.scripts[subtitleIndex];
        if (script.text.StartsWith("<")) {
            // Every angle bracket is removed before splitting on single spaces, so "<do setpoint 2
            // x>" becomes do, setpoint, 2, x.
            var split = script.text.Replace("<", string.Empty).Replace(">", string.Empty).Split(new string[] { " " }, System.StringSplitOptions.None);
            if (split[0].Equals("do")) {
#region  DO
                if (split[1].Equals("tutorial")) {
                    // Tokens from the fourth on form the tutorial text; any part after "@" goes in
                    // as the last argument, otherwise an empty string does.
                    string str = combineTermFrom(split, 3);
                    if (str.Contains("@")) {
                        string[] strs = str.Split(new string[] { "@" }, System.StringSplitOptions.None);
                        Tutorialv2Manager.manager.Tutorial(int.Parse(split[2]), strs[0], delegate {
                            goNext(0f);
                        }, strs[1]);
                    } else {
 
                    Tutorialv2Manager.manager.Tutorial(int.Parse(split[2]), str, delegate {
                        goNext(0f);
                    }, string.Empty);}
                    // tutorial and reset return without goNext, so the sequence waits until their
                    // callbacks advance it, reset after one second.
                    return;
                } else if (split[1].Equals("reset")) {
                    Tutorialv2Manager.manager.Reset(int.Parse(split[2]), delegate {
                        goNext(1f);
                    });
                    return;
                } else if (split[1].Equals("setpoint")) {
                    TutorialPointerManager.manager.SetPoint(int.Parse(split[2]), split[3]);
                } else if (split[1].Equals("addkyojin")) {
                    // Loads the resource named by the third token at enemy_pos and overrides four
                    // of its BasicEnemy values.
                    BasicEnemy enemy = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load(split[2])
                        , GameObject.Find("enemy_pos").transform.position
                        , GameObject.Find("enemy_pos").transform.rotation)
                        ).GetComponent<BasicEnemy>();
                    enemy.weakPointLifeMax = 1.0f;
                    enemy.restoreSpeed = 0.0f;
                    enemy.attackPoint = 0.0f;
                    enemy.neckExposingTime = 1e9f;
                } else if (split[1].Equals("setlistener")) {
                    // 今の様子だと値が2種類以上の場合どうにもならない。１つしか指定できない。
                    if (split.Length > 3) {
                        TutorialPointerManager.manager.SetListener(split[2], split[3]);
                    } else {
                        TutorialPointerManager.manager.SetListener(split[2], null);
                    }
                } else if (split[1].Equals("title")) {
                    string str = combineTermFrom(split, 2);
                    var strs = str.Split(new string[] { "@" }, System.StringSplitOptions.None);
                    // The command text must contain "@"; the part after it is passed first and the
                    // part before it second.
                    TutorialEffectManager.Title(strs[1], strs[0]);
                } else if (split[1].Equals("setinterrupt")) {
                    TutorialPointerManager.manager.SetInterrupt(split[2]);
                }
                else if (split[1].Equals("setcondition")) {
                    GameManager.manager.conditionType = int.Parse(split[2]);
                }else if (split[1].Equals("locktitan")) {
                    EnemyManager.enemies[0].ChangeAnimation(HeroState.FixedAnimation.LOCK_LOCOMOTION);
                }
#endregion
            } else {
                // Any first word other than do makes this a switch: start turns the feature on and
                // any other word turns it off.
                bool isStart = split[0].Equals("start");

#region START_TYPE
                if (split[1].Equals("freeze")) {
                    setFreeze(isStart);
                } else if (split[1].Equals("block")) {
                    // With a third token, start picks a tap level by keyword and ignores unknown
                    // keywords, while a non-start command restores ALL; without one, input is
                    // blocked or unblocked as a whole.
                    if (split.Length > 2) {
                        if (isStart) {
                            if (split[2].Equals("autolock")) {
                                Tutorialv2Manager.manager.SetTapLevel(FingerManager.TapLevel.WITHOUT_FOCUS);
                            } else if (split[2].Equals("padonly")) {
                                Tutorialv2Manager.manager.SetTapLevel(FingerManager.TapLevel.PAD);
                            }
                            else if (split[2].Equals("action")) {
                                Tutorialv2Manager.manager.SetTapLevel(FingerManager.TapLevel.WITHOUT_ACTION);
                            }
                        } else {
                            Tutorialv2Manager.manager.SetTapLevel(FingerManager.TapLevel.ALL);
                        }
                    } else {
                        Tutorialv2Manager.manager.Block(isStart);
                    }
                } else if (split[1].Equals("indicate")) {
                    if (isStart) {
                        TutorialEffectManager.ShowIndicate(int.Parse(split[2]));
                    } else {
                        TutorialEffectManager.DismissIndicate();
                    }
                } else if (split[1].Equals("purpose")) {
                    if (isStart) {
                        TutorialEffectManager.ShowPurpose(combineTermFrom(split, 2));
                    } else {
                        TutorialEffectManager.DismissPurpose(false);
                    }
                } else if (split[1].Equals("halt")) {
                    if (isStart) {
                        // halt sets timeScale directly and leaves isFreeze, the overlay and the
                        // input components as they are.
                        Time.timeScale = 0.0f;
                    } else {
                        Time.timeScale = 1.0f;
                    }
                }
#endregion
            }

            goNext(0f);
        } else {
            MessageManager.Add(script.speaker, script.text, script.interval);
            // A spoken line waits its interval plus its startTimeOffset plus SUBTITLE_TIME_OFFSET,
            // so interval 3 and offset 0.5 give 3.7 seconds. subtitleIndex still points at this
            // script because goNext increments it first.
            goNext(script.interval + selectedSubTitles.scripts[subtitleIndex].startTimeOffset + SUBTITLE_TIME_OFFSET);
        }
    }

    /// <summary>
    /// Incrementing before the check leaves subtitleIndex on the next script to play, which
    /// forceNext relies on.
    /// </summary>
    void goNext(float delay) {
        subtitleIndex++;
        if (subtitleIndex < selectedSubTitles.scripts.Count && !willStop) {
            SimpleTimer.setTimer(delay, nextTalk);
        } else {
            end();
        }
    }

    /// <summary>
    /// Reached both after the last script and after willStop; either way the callback runs here
    /// before the object goes.
    /// </summary>
    void end() {
        if (del != null) {
            this.del();
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Does nothing if already in the requested state. Freezing stops time, adds the overlay named
    /// message_black and disables CameraWork and FingerManager; unfreezing finds that overlay by
    /// the same name, so both names must stay in step.
    /// </summary>
    static void setFreeze(bool isStart) {
        if (isStart == isFreeze) {
            return;
        }
        isFreeze = isStart;
        if (isStart) {
            Time.timeScale = 0f;
            ((GameObject)UnityEngine.Object.Instantiate(MessageManager.manager.blackPrehab)).name = "message_black";
            Camera.main.GetComponent<CameraWork>().enabled = false;
            GameObject.Find("FingerManager").GetComponent<FingerManager>().enabled = false;
        } else {
            GameObject.Destroy(GameObject.Find("message_black"));
            Time.timeScale = 1f;
            Camera.main.GetComponent<CameraWork>().enabled = true;
            GameObject.Find("FingerManager").GetComponent<FingerManager>().enabled = true;
        }
    }
}
