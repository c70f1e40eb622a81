/*
 * Fills this object's UIGrid with one MissionChoice entry per mission from the static missions
 * array, which must be set before Start runs. Clicking the mission or quest button rebuilds the
 * list. Each rebuild destroys the old entries, creates new children, sizes the grid cells from the
 * first entry, and sets a flag so that Update repositions the grid. With CALLFROMLOBBY set, only
 * online-enabled missions are shown. Outside the lobby, quest mode also hands the static rooms
 * list to each entry.
 */
using System.Collections;
using UnityEngine;

public class ScrollManager : MonoBehaviour {
    public static int SELECT_TYPE_MISSION = 0;
    public static int SELECT_TYPE_QUEST = 1;
    /// <summary>
    /// Read once in Start: any value other than SELECT_TYPE_MISSION takes the quest path.
    /// </summary>
    public static int selectType;
    public static Mission[] missions;
    public static ListX<RoomInfo> rooms;
    public GameObject MissionChoice;
    public GameObject MissionWindow;
    public bool isMoving;
    /// <summary>
    /// Holds every child made by showMissions so destroyMissions can remove them all before the
    /// next rebuild.
    /// </summary>
    private ArrayList missionChoiceList;
    public bool CALLFROMLOBBY = false;

    // いくつか改変する必要があったのでそのフラグ
    bool needRepositionScrollView = false;

	void Start () {
        missionChoiceList = new ArrayList();
        if (selectType == SELECT_TYPE_MISSION) {
            initMission();
        }
        else{
            initQuest();
        }
        isMoving = false;
	}
	
	// Update is called once per frame
	void Update () {
        // Every init sets this flag and nothing clears it afterwards, so the grid is repositioned
        // on every frame.
        if (needRepositionScrollView) {
            gameObject.GetComponent<UIGrid>().Reposition();
        }
	}

    public void OnClickMission() {
        needRepositionScrollView = false;
        destroyMissions();
        initMission();
    }

    public void OnClickQuest() {
        needRepositionScrollView = false;
        destroyMissions();
        initQuest();
    }

    /// <summary>
    /// Counts first and then fills, so the array is exactly sized and keeps the input order; for
    /// example, five missions with two online give a length-2 array.
    /// </summary>
    private Mission[] selectOnlyOnline(Mission[] missions) {
        int num = 0;
        foreach (Mission m in missions) {
            if (m.Data.isOnlineEnabled) num++;
        }

        Mission[] array = new Mission[num];
        int index = 0;
        foreach (Mission m in missions) {
            if (m.Data.isOnlineEnabled) array[index++] = m;
        }

        return array;
    }

    private void initMission() {
        if (CALLFROMLOBBY) {
            showMissions(gameObject, selectOnlyOnline(missions));
        } else {
            showMissions(gameObject, missions);
        }
        needRepositionScrollView = true;
    }

    private void initQuest() {
        if (CALLFROMLOBBY) {
            showMissions(gameObject, selectOnlyOnline(missions));
        } else {
            showMissions(gameObject, missions, rooms);
        }
        needRepositionScrollView = true;
    }

    /// <summary>
    /// The index given to Initialize is the position in the array passed here, which after lobby
    /// filtering is not the position in the static missions array.
    /// </summary>
    private void showMissions(GameObject scrollView,Mission[] missions,ListX<RoomInfo> rooms=null) {

        GameObject[] gos = new GameObject[missions.Length];
        for (int i = 0; i < gos.Length; i++) {
            gos[i] = NGUITools.AddChild(scrollView, MissionChoice);
            if (rooms != null) {
                //ミッション選択時
                gos[i].GetComponent<MissionChoice>().Initialize(i, missions[i], rooms);
            } else {
                //ビューワ系メニューでの表示時
                gos[i].GetComponent<MissionChoice>().Initialize(i, missions[i], null);
            }
            missionChoiceList.Add(gos[i]);
        }

        // Cell size comes from the first entry; an empty list leaves the grid's cell size
        // unchanged.
        if (gos.Length > 0) {
            ScrollViewUtil.RepositionWithRelativeSize(scrollView, gos[0], new Vector2(0f, 2f));
        }
    }

    private void destroyMissions() {
        for (int i = missionChoiceList.Count - 1; i >= 0; i--) {
            Destroy((GameObject)missionChoiceList[i]);
        }
        missionChoiceList.Clear();
    }

    public void Hide() {
    }

    /// <summary>
    /// Divides by the screen size, so (480, 320) on a 960x640 screen gives (0.5, 0.5).
    /// </summary>
    public Vector2 Pos2RelativePos(Vector2 pos) {
        Vector2 screenSize = new Vector2(Screen.width, Screen.height);
        Debug.Log(screenSize);
        Vector2 result = new Vector2(pos.x / screenSize.x, pos.y / screenSize.y);
        return result;
    }
}
