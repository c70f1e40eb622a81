/*
 * Drives the room header panel. Every frame it mirrors the Photon room's visibility into a label
 * and toggle, enables the visibility and change-mission buttons only for the master client, and
 * rewrites the selected-mission label. Button clicks go to delegates supplied through
 * CreateAndShow, so the owning scene decides what toggling visibility or changing mission does.
 * Quitting disconnects from Photon and returns to Street.
 */
using System;
using UnityEngine;
using Connecter;
using RestSharp;
using Util;
using Gcm;
using Communicate;

/// <summary>
/// プレイヤー数の表示、アップデートを行う
/// </summary>
public class RoomUpper : MonoBehaviour
{
	public delegate void RoomUpperDelegate();
	public RoomUpperDelegate OnClickToggleDel;
	public RoomUpperDelegate OnClickChangeMissionDel; //MissionChangeボタンが押されたときに呼び出されるDelegate　ゲームスタート時にホストが操作できるようになるので初期はnull
	public GameObject toggleRoomVisiblity;
	public GameObject toggle;
	public GameObject bg;
	public GameObject changeMission;
	public GameObject Obj_SelectedMission;
    

    /// <summary>
    /// Background tint reapplied every frame: white with alpha 0x75/0xff, about 0.46.
    /// </summary>
    private Color WHITE = new Color(1.0f, 1.0f, 1.0f, (float)0x75/0xff);
	private static float interval = 0.7f;	//出てくるのに掛かる時間
	
	// Use this for initialization
	void Start ()
	{
		
	}

	void Update()
	{
		bg.GetComponent<UISprite> ().color = WHITE;
		if(PhotonNetwork.room != null)
		{
			if(PhotonNetwork.room.visible){
				changeLabelText(LanguageManager.getString(LanguageManager.StringTableIndex.COLUMN_OPEN));
			}else{
				changeLabelText(LanguageManager.getString(LanguageManager.StringTableIndex.COLUMN_CLOSE));
			}
            
            //外部から変更されたら
            if (PhotonNetwork.room.visible!=toggle.GetComponent<Toggle>().Value)
            {
                // Pushes the room's value into the toggle only when they differ, for example after
                // another client changes visibility.
                toggle.GetComponent<Toggle>().setValue(PhotonNetwork.room.visible);
            }
        }
		

		// Only the master client can change visibility; other clients see the off sprite and a
		// disabled button.
		if(PhotonNetwork.isMasterClient)
		{
			toggleRoomVisiblity.GetComponent<UISprite>().spriteName = "button_mini";
			toggleRoomVisiblity.GetComponent<UIButton>().enabled = true;

		}else
		{
			toggleRoomVisiblity.GetComponent<UISprite>().spriteName = "button_mini_off";
			toggleRoomVisiblity.GetComponent<UIButton>().enabled = false;
		}

		// Needs both master status and a delegate; with no delegate passed to CreateAndShow, the
		// button stays hidden for everyone.
		if (PhotonNetwork.isMasterClient && OnClickChangeMissionDel != null)
		{
			changeMission.SetActive(true);
		}
		else
		{
			changeMission.SetActive(false);
		}
		rewriteSelectedMission();

	}

	/// <summary>
	/// 現在選択しているミッションの情報を書き換える
	/// </summary>
	public void rewriteSelectedMission()
	{
		UILabel lbl = Obj_SelectedMission.GetComponent<UILabel>();
		if (Mission.selectedData == null)
		{
			lbl.text = LanguageManager.getString(LanguageManager.StringTableIndex.COLUMN_NO_SELECTED_MISSION);
		}
		else
		{
			// Caption is the selected-mission label and mission name, followed by stamina in
			// parentheses.
			lbl.text = LanguageManager.getString(LanguageManager.StringTableIndex.COLUMN_SELECTED_MISSION)+":"+Mission.selectedData.MissionName+"("+LanguageManager.getString(LanguageManager.StringTableIndex.COLUMN_STAMINA)+":"+Mission.selectedData.Stamina+"）";
		}
	}

	public static GameObject CreateAndShow(GameObject roomUpperPrehab, RoomUpperDelegate onclicktoggledel, RoomUpperDelegate onclickchangemissiondel = null)
	{
		var roomUpper = (GameObject)Instantiate(roomUpperPrehab);
		// Starts transparent, then fades in and slides on over 0.7 s.
		roomUpper.GetComponent<UIWidget>().alpha = 0f;
		roomUpper.GetComponent<RoomUpper> ().OnClickToggleDel = onclicktoggledel;
		roomUpper.GetComponent<RoomUpper>().OnClickChangeMissionDel = onclickchangemissiondel;
		if (onclickchangemissiondel == null)
		{
			roomUpper.GetComponent<RoomUpper>().changeMission.SetActive(false);
		}


		ScreenUtil.fadeUI(roomUpper, interval, 0f, 0f, 1f);
		ScreenUtil.moveUI(roomUpper, new Vector2(0, -1f), interval, ScreenUtil.CURVEMODE_EASEOUT,false,0,true);

		return roomUpper;
	}

	public void Hide()
	{
		// Slides the panel back by the opposite offset; Show replays the entry fade and slide.
		ScreenUtil.moveUI(gameObject, new Vector2(0,1f), interval, ScreenUtil.CURVEMODE_EASEIN,true);
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
		ScreenUtil.fadeUI(gameObject, interval, 0f, 0f, 1f);
		ScreenUtil.moveUI(gameObject, new Vector2(0, -1f), interval, ScreenUtil.CURVEMODE_EASEOUT,false,0,true);
	}
	
	private void changeLabelText(String text)
	{
		Player.findObject(gameObject.transform,"RoomVisiblity").GetComponent<UILabel>().text = text;
	}

    public void OnClickToggleRoomVisiblity()
    {
        // Forwards the click to the delegate given to CreateAndShow.
        OnClickToggleDel ();
    }

	//ミッション変更ボタンをクリックすると呼ばれるメソッド
	public void OnClickChangeMission()
	{
		// Ignores clicks until a mission-change delegate is set.
		if (OnClickChangeMissionDel == null)
		{
			return;
		}
		OnClickChangeMissionDel();
	}
	//部屋を抜けるボタンをクリックすると呼ばれるメソッド
	public void OnClickQuit()
	{
        PhotonNetwork.Disconnect();
	}

	public void OnDisconnectedFromPhoton()
	{
		// Runs once disconnected, completing the quit begun in OnClickQuit.
		Application.LoadLevel("Street");
	}
	
	
}
