/*
 * Drives the area selection screen before going outdoors. Start fades in and selects north; when
 * an outdoor report is pending, it instead shows a dialog whose confirm calls OnGo directly. It
 * also starts a repeating request for the online user count. Select swaps the backgrounds, text
 * and bar, and shares the inTransit flag with OnBack and OnGo so clicks are ignored during a 0.7 s
 * animation or a fade. OnGo maps the selected name onto CharaPosition.type before loading the
 * outdoor scene.
 */
using System;
using UnityEngine;
public class SelectManager : MonoBehaviour
{
    private string selected;
    private string prevSelected;
    private bool inTransit;

    private UISprite now_bg;
    private UISprite prev_bg;

    public GameObject blackPrefab;

    GameObject go;

    void Start()
    {
        // Must run before UpdateWorldNum, whose callback posts its UI work through
        // ThreadUtil.Handle.
        ThreadUtil.Initialize();
        Resources.UnloadUnusedAssets();

        now_bg = GameObject.Find("background").GetComponent<UISprite>();
        prev_bg = GameObject.Find("background_prev").GetComponent<UISprite>();

        go = GameObject.Find("go");

        inTransit = false;
        ScreenUtil.blackOut(blackPrefab, 0.0f, 0.0f, null, 40);

        if (OutdoorReport.isReportDataExisting)
        {
            // With an empty selection, OnGo matches no direction and leaves CharaPosition.type
            // unchanged.
            selected = string.Empty;
            SimpleDialog.showDialog(SimpleDialog.DialogType.Inform, LanguageManager.getString(317), () =>
            {
                OnGo();
            });
        }
        else
        {
            ScreenUtil.dismissBlackOut(0.5f, 1.0f);
            // Preset so that the first Select also records north as prevSelected, giving prev_bg a
            // valid sprite name.
            selected = "north";
            Select("north", 0);
        }

        UpdateWorldNum();
    }

    private void UpdateWorldNum()
    {
        // The label update is posted through ThreadUtil.Handle, and each answer schedules the next
        // request after 1 s; the loop stops if a request never answers.
        MTPClient.Request("USERCOUNT")
            .then(count =>
            {
                Debug.Log("UserCount:" + count);
                ThreadUtil.Handle(() =>
                {
                    Debug.Log("UserCount(InMainThread):" + count);
                    // Replaces the "@@" placeholder in the localized text with the user count.
                    GameObject.Find("number").GetComponent<UILabel>().text = LanguageManager.getString(336).Replace("@@", count);
                    SimpleTimer.setTimer(1.0f, UpdateWorldNum);
                });

            });


    }

    void Update()
    {

    }



    private void Select(string dir, int type)
    {
        if (inTransit)
            return;
        inTransit = true;

        prevSelected = selected;
        selected = dir;


        //背景を切り替える
        prev_bg.spriteName = prevSelected;
        now_bg.spriteName = selected;

        //説明テキストを切り替える
        Transform root = GameObject.Find("UI Root").transform;
        // type selects consecutive string ids, 321 plus type for the message and 325 plus type for
        // the title; for example, east (2) uses 323 and 327.
        ScreenUtil.setMultipleLine(root.FindChild("message").gameObject, LanguageManager.getString(321 + type), 22);
        root.FindChild("title").GetComponent<UILabel>().text = LanguageManager.getString(325 + type);

        //場所選択バーのアニメーション
        UIAnchor anchors = GameObject.Find(selected).GetComponent<UIAnchor>();
        string TEXT = LanguageManager.getString(321 + type);
        float animTime = 0.7f;
        // Cross-fades over 0.7 s: the previous background fades out while the new one fades in.
        ScreenUtil.fadeUI(prev_bg.gameObject, animTime, 0.0f, 1.0f, 0.0f, true);
        ScreenUtil.fadeUI(now_bg.gameObject, animTime, 0.0f, 0.0f, 1.0f, true);
        ScreenUtil.moveUI(GameObject.Find("bar"), new Vector2(anchors.relativeOffset.x - GameObject.Find("bar").GetComponent<UIAnchor>().relativeOffset.x, 0), 0.5f);
        SimpleTimer.setTimer(0.7f, () =>
        {
            inTransit = false;
            go.SetActive(true);
            ScreenUtil.fadeUI(go, 0.5f, 0.0f, 0.0f, 1.0f, true);
        });
        // The go button hides during the animation and fades back in when the timer clears
        // inTransit.
        go.SetActive(false);

        for (int i = 0; i < GameObject.Find("panel").transform.childCount; i++)
        {
            GameObject g = GameObject.Find("panel").transform.GetChild(i).gameObject;
            if (g.name != "bar")
            {
                // The chosen tab is scaled toward a relative height of 0.07 and the others toward
                // 0.05, each divided by the tab's current relativeSize.y.
                if (g != anchors.gameObject)
                    ScreenUtil.ScaleUI(g, new Vector2(1, 0.05f / g.GetComponent<UIStretch>().relativeSize.y));
                else
                    ScreenUtil.ScaleUI(g, new Vector2(1, 0.07f / g.GetComponent<UIStretch>().relativeSize.y));

            }
        }
    }


    public void OnBack()
    {
        if (!inTransit)
        {
            inTransit = true;
            ScreenUtil.blackOut(blackPrefab, 0.5f, 0.0f, () =>
            {
                Application.LoadLevel("Prepare");
            }, 100);
        }
    }

    public void OnGo()
    {
        if (!inTransit)
        {
            inTransit = true;
            Debug.Log("GO => " + selected);
            ScreenUtil.blackOut(blackPrefab, 0.5f, 0.0f, () =>
            {
                UnityEngine.Object.Destroy(GameObject.Find("UI Root"));
                // Global mode flags set just before the outdoor scene loads.
                OnlineManager.isMMOMode = true;
                Mission.isOnlineMode = false;
                if (selected == "north")
                    CharaPosition.type = CharaPosition.PositionType.North;
                else if (selected == "south")
                    CharaPosition.type = CharaPosition.PositionType.South;
                else if (selected == "west")
                    CharaPosition.type = CharaPosition.PositionType.West;
                else if (selected == "east")
                    CharaPosition.type = CharaPosition.PositionType.East;
                Application.LoadLevel("outdoor");
            }, 100);
        }
    }

    public void OnNorth()
    {
        Select("north", 0);
    }
    public void OnWest()
    {
        // Each type number must follow the string id order used in Select: north 0, west 1, east
        // 2, south 3.
        Select("west", 1);
    }
    public void OnEast()
    {
        Select("east", 2);
    }
    public void OnSouth()
    {
        Select("south", 3);
    }
}
