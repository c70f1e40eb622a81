/*
 * Drives the results screen after an outdoor trip, reading from the static report. Start returns
 * to the Street scene if no report was set. Otherwise it fades in, shows the dropped-item list and
 * credits the summed coin value to the guild account. Select, triggered by OnItem and OnTitan,
 * moves the selection bar, resizes the tabs and rebuilds the list from either dropped items or
 * killed titans, grouped by name with counts. The inTransit flag blocks a new selection or the
 * exit fade until the running one has finished.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Security.Cryptography;


public class OutdoorResultManager : MonoBehaviour
{
    private const int item_num = 10;
    /// <summary>
    /// Vertical step between list rows, and also the relative height given to unselected tabs.
    /// </summary>
    private const float item_offset = 0.05f;

    /// <summary>
    /// Must be assigned before this scene loads; Start checks it for null.
    /// </summary>
    public static OutdoorReport report;

    private Transform root;

    private string selected;
    private string prevSelected;
    private bool inTransit;

    private UISprite now_bg;

    public GameObject blackPrefab;

    /// <summary>
    /// One display row holding a name, a count and a total coin value; a value of -1 leaves the
    /// coin label empty.
    /// </summary>
    private class ItemData
    {
        public string name;
        public int num;
        public int coinValue;

        public ItemData(string name, int num, int coinValue)
        {
            this.name = name;
            this.num = num;
            this.coinValue = coinValue;
        }

        public void Set(GameObject g)
        {
            g.transform.FindChild("title").GetComponent<UILabel>().text = name;
            g.transform.FindChild("num").GetComponent<UILabel>().text = "x" + num;
            // -1 is the value used for titan rows, which have no coin worth.
            if (coinValue == -1)
                g.transform.FindChild("coin").GetComponent<UILabel>().text = string.Empty;
            else
                g.transform.FindChild("coin").GetComponent<UILabel>().text = coinValue + LocalizedSymbol;
            g.SetActive(true);
        }
    }

    void Start()
    {
        // With no report there is nothing to show, so the UI root is destroyed and the Street
        // scene is loaded.
        if (report == null)
        {
            UnityEngine.Object.Destroy(UnityEngine.GameObject.Find("UI Root"));
            Application.LoadLevel("Street");
            return;
        }
        Resources.UnloadUnusedAssets();

        now_bg = GameObject.Find("background").GetComponent<UISprite>();

        inTransit = false;
        ScreenUtil.blackOut(blackPrefab, 0.0f, 0.0f, null, 40);
        ScreenUtil.dismissBlackOut(0.5f, 1.0f);

        selected = "item";
        // selected is preset to "item" so that the first Select also records "item" as
        // prevSelected.
        Select("item", 0);

        // Sums the coin value over every dropped item, not per unique name; for example, three
        // items worth 10 each give 30.
        int coinValue = report.droppedItem.ToListX().Sum(i => i.coinValue);
        root = GameObject.Find("UI Root").transform;
        root.FindChild("coin").GetComponent<UILabel>().text = LanguageManager.getString(335) + " " + coinValue + LocalizedSymbol;
        // Coins are credited each time Start runs with a report present.
        GuildAccount.IncreaseCoins(coinValue);
    }

    void Update()
    {
    }

    private void Select(string dir, int type)
    {
        // Ignores clicks while the 0.7 s timer from the previous selection is still running.
        if (inTransit)
            return;
        inTransit = true;

        prevSelected = selected;
        selected = dir;

        //設定
        Transform root = GameObject.Find("UI Root").transform;
        UIAnchor anchors = GameObject.Find(selected).GetComponent<UIAnchor>();

        //オブジェクト選択バーのアニメーション
        float animTime = 0.7f;
        // Moves the bar by the horizontal difference between the chosen tab's anchor and the bar's
        // current anchor.
        ScreenUtil.moveUI(GameObject.Find("bar"), new Vector2(anchors.relativeOffset.x - GameObject.Find("bar").GetComponent<UIAnchor>().relativeOffset.x, 0), 0.5f);
        SimpleTimer.setTimer(0.7f, () =>
        {
            inTransit = false;
        });

        // Every panel child except the bar is scaled toward a relative height of 0.07 if it is the
        // chosen tab, or item_offset otherwise. The target is divided by the child's current
        // relativeSize.y.
        for (int i = 0; i < GameObject.Find("panel").transform.childCount; i++)
        {
            GameObject g = GameObject.Find("panel").transform.GetChild(i).gameObject;
            if (g.name != "bar")
            {
                if (g != anchors.gameObject)
                    ScreenUtil.ScaleUI(g, new Vector2(1, item_offset / g.GetComponent<UIStretch>().relativeSize.y));
                else
                    ScreenUtil.ScaleUI(g, new Vector2(1, 0.07f / g.GetComponent<UIStretch>().relativeSize.y));

            }
        }

        //リストのデータ生成
        ListX<ItemData> dataList;
        if (type == 0)
        {
            // UniqueWithCount pairs each distinct name with its count. The row's coin value is the
            // unit value times the count; for example, 4 of an item worth 5 shows x4 and 20.
            dataList = report.droppedItem
                .UniqueWithCount(d => d.name)
                .Map(t => new ItemData(t.Item1.name, t.Item2, t.Item1.coinValue * t.Item2));
        }
        else
        {
            dataList = report.killedTitans
                .UniqueWithCount(d => d.displayedName)
                .Map(t => new ItemData(t.Item1.displayedName, t.Item2, -1));
        }

        GameObject list = root.FindChild("list").gameObject;

        GameObject left = list.transform.FindChild("raw_l").gameObject;
        GameObject right = list.transform.FindChild("raw_r").gameObject;

        // Removes rows generated by an earlier selection while keeping the two templates, raw_l
        // and raw_r.
        list.getChildren(false)
            .ForEach(g =>
            {
                if (g != left && g != right)
                    GameObject.Destroy(g);
            });
        float top = left.GetComponent<UIAnchor>().relativeOffset.y;
        // Shows at most 20 rows in two columns. Even i takes the left template's x and odd i the
        // right's, and each row is lowered by item_offset times i/2. For example, i=5 sits in the
        // right column, two steps below the top.
        for (int i = 0; i < dataList.Count && i < 20; i++)
        {
            GameObject newObj = (GameObject)GameObject.Instantiate(left);
            newObj.GetComponent<UIAnchor>().relativeOffset = new Vector2((i % 2 == 0 ? left : right).GetComponent<UIAnchor>().relativeOffset.x,
            newObj.GetComponent<UIAnchor>().relativeOffset.y - item_offset * (i / 2));

            newObj.name = "item_" + i;
            newObj.transform.parent = list.transform;

            dataList[i].Set(newObj);
        }
        // The templates are hidden after cloning; ItemData.Set activates each clone.
        left.SetActive(false);
        right.SetActive(false);
    }


    public void OnGo()
    {
        // inTransit is never cleared here, so no further selection or exit can start before the
        // scene changes.
        if (!inTransit)
        {
            inTransit = true;
            Debug.Log("GO => " + selected);
            ScreenUtil.blackOut(blackPrefab, 0.5f, 0.0f, () =>
            {
                UnityEngine.Object.Destroy(GameObject.Find("UI Root"));
                Application.LoadLevel("Street");
            }, 100);
        }
    }

    public void OnItem()
    {
        Select("item", 0);
    }

    public void OnTitan()
    {
        Select("titan", 1);
    }

    private static string LocalizedSymbol
    {
        get
        {
            // Adds a counter suffix only when the current language is Japanese; in other languages
            // the coin numbers show bare.
            return LanguageManager.nowLanguage == LanguageManager.LANG_JA ? "枚" : string.Empty;
        }
    }
}
