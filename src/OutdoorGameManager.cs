/*
 * Drives the field HUD and room games. It registers for the network's room start, end, leave,
 * status and titan-down events, and switches the HUD between the kill counter and the battle score
 * and timer. It also moves the character into the room's start position and back out again. Each
 * frame it checks the player's distance from (3000, 3000) and, inside 10070, pauses the game to
 * ask whether to finish the mission.
 */
using System;
using System.Linq;
using UnityEngine;

public class OutdoorGameManager : MonoBehaviour {
    public static OutdoorGameManager instance;

    public float startTime;
    public float GameDuration;

    UILabel indicator;
    UILabel purpose;

    UILabel OM_BlueScore;
    UILabel OM_RedScore;
    UILabel OM_TimeLeft;

    GameObject OM_Battle;
    

    /// <summary>
    /// Static so BackToScene can reset it before the next scene; true between OnGameStart and
    /// OnGameEnd or OnLeaveRoom.
    /// </summary>
    public static bool isRoomGameStarted;

    /// <summary>
    /// Seconds left, measured on the real-time clock so Time.timeScale pauses do not stop it; this
    /// goes negative after the end.
    /// </summary>
    public float timeLeft { get { return startTime + GameDuration - Time.realtimeSinceStartup; } }

    void Start()
    {
        instance = this;

        purpose = GameObject.Find("purpose").GetComponent<UILabel>();
        
        indicator = GameObject.Find("indicator").GetComponent<UILabel>();

		OM_Battle = purpose.transform.parent.FindChild ("battle").gameObject;

		OM_BlueScore = OM_Battle.transform.FindChild ("ic_flag_b").FindChild ("Label").gameObject.GetComponent<UILabel>();
		OM_RedScore = OM_Battle.transform.FindChild ("ic_flag_r").FindChild ("Label").gameObject.GetComponent<UILabel>();
		OM_TimeLeft = OM_Battle.transform.FindChild ("ic_timer").FindChild ("Label").gameObject.GetComponent<UILabel>();
		
		// These delegates route room events from MMONetwork into this instance.
		MMONetwork.RoomGameEndDelegate = OnGameEnd;
		MMONetwork.RoomGameStartDelegate = OnGameStart;
		MMONetwork.RoomTitanDownDelegate = OnTitanDown;
		MMONetwork.RoomStatusChangedDelegate = OnRoomStatusChange;
		MMONetwork.RoomLeaveDelegate = OnLeaveRoom;
    }

    void Update()
	{
		if(!isRoomGameStarted)
		{
			indicator.text = LanguageManager.getString(256)+":" + OutdoorReport.Report.killedTitans.Count+ LanguageManager.getString(25);
		}
		else
		{
			// FREE mode has a single score, shown in the blue label; other modes show both teams.
			if(MMONetwork.Room.mode == "FREE")
			{
				OM_BlueScore.text = MMONetwork.Room.myTeam.score.ToString();
			}
			else
			{
				OM_RedScore.text = MMONetwork.Room.redTeam.score.ToString();
				OM_BlueScore.text = MMONetwork.Room.blueTeam.score.ToString();
			}
			// E.g. 3725.4 s rounds to 3725, giving 01:02:05. A negative value such as -3 is
			// clamped per field to 00:00:00.
			int int_timeleft = Mathf.RoundToInt(timeLeft);
			int sec = int_timeleft % 60;
			int min = (int_timeleft % 3600) / 60;
			int hour = int_timeleft / 3600;
			OM_TimeLeft.text = string.Format("{0:D2}:{1:D2}:{2:D2}", Mathf.Max(0,hour), Mathf.Max(0,min), Mathf.Max(0,sec));
		}

        if(Player.myPlayer == null)
        {
            return;
        }

        Transform target = (Player.myPlayer.myHorse != null) ? Player.myPlayer.myHorse.transform : Player.myPlayer.transform;

        Vector2 origin = new Vector2(3000, 3000);
        Vector2 direct = Player.vecConvert(target.position) - origin;

        // Below 10070 units from the origin, the game pauses and this component disables itself,
        // so the dialog is asked only once until it is answered.
        if (direct.magnitude < 10070)
        {
            Time.timeScale = 0;
            enabled = false;
            SimpleDialog.showDialog(SimpleDialog.DialogType.Question, LanguageManager.getString(305), ()=>
            {
                Time.timeScale = 1;
                OutDoorManager.manager.CompleteMission();
            }, () =>
            {
                // Declining puts the target 10100 units out along the same direction, 30 beyond
                // the trigger radius and facing outward, so the check does not fire again at once.
                target.position = ScreenUtil.ChangeY(Player.vecConvert(origin + direct.normalized*10100), target.position.y);
                target.LookAt(target.position + Player.vecConvert(direct.normalized));
                enabled = true;
                Time.timeScale = 1;
                CameraWork.resetRotation();
                Player.myPlayer.velocity = Vector3.zero;
            });
        }
    }

    /// <summary>
    /// Only the local player's kills are recorded and scored; in a room game the score goes to the
    /// server instead of the local titan-down effect.
    /// </summary>
    public void KilledTitan(BasicEnemy b, bool isMe, string killerName)
    {
        if (isMe)
        {
            OutdoorReport.Report.killedTitans.Add(b.titanData);
			if(isRoomGameStarted)
			{
				MMONetwork.SendAddScore(b);
			}
			else
			{
				TitanDownEffect.Show(b.titanData.displayedName+LanguageManager.getString(307));
			}

			// Data and position are captured now so the drop, spawned 1.5 s later, does not read
			// from b.
			MMOTitan data = b.titanData;
			Vector3 pos = b.transform.position;
            SimpleTimer.setTimer(1.5f, () =>
            {
                DroppedItemManager.Instantiate(data, pos);
            });
			ActivityLog.TitanKill(b.titanData);
			
        }
    }

    public void OnGameStart()
    {
		OnGameStart(MMONetwork.Room.timeLimitSec);
    }
	/// <summary>
	/// startTime is back-dated so that timeLeft equals timeleft now; e.g. a 600 s limit with 540
	/// left sets startTime 60 s in the past.
	/// </summary>
	public void OnGameStart(int timeleft)
	{
		Debug.Log("[OutdoorGameManager] game start!");
		isRoomGameStarted = true;
        // Position saving is off during the room game; OnLeaveRoom and OnGameEnd's team-mode path
        // turn it back on after jumping back to the report's position.
        OutdoorReport.SaveCharacterPosition = false;

		GameDuration = MMONetwork.Room.timeLimitSec;
		startTime = Time.realtimeSinceStartup - (GameDuration - timeleft);
		
		OutdoorSelecter.manager.OnCloseAll ();
        CharaPosition.JumpTo(MMONetwork.Room.initialPosition.ToVector3(), () =>
        {
            if (MMONetwork.Room.mode == "FREE")
            {
                BattleMessage.Show("Free Mode Start!", true);
            }
            else if (MMONetwork.Room.mode == "BATTLE")
            {
                BattleMessage.Show("Battle Start!", true);
            }
            else if (MMONetwork.Room.mode == "TAIMAN")
            {
                BattleMessage.Show("1vs1 Battle Start!", true);
            }
            else if (MMONetwork.Room.mode == "GUILD")
            {
                BattleMessage.Show("Guild Battle Start!", true);
            }
            OM_Battle.SetActive(true);
            purpose.gameObject.SetActive(false);
            indicator.gameObject.SetActive(false);

            // Team modes show the red score and tint the blue one blue; FREE hides red and shows
            // its single score in white.
            if (MMONetwork.Room.mode != "FREE")
            {
                OM_RedScore.transform.parent.gameObject.SetActive(true);
                OM_BlueScore.transform.parent.gameObject.GetComponent<UIWidget>().color = Color.blue;
            }
            else
            {
                OM_RedScore.transform.parent.gameObject.SetActive(false);
                OM_BlueScore.transform.parent.gameObject.GetComponent<UIWidget>().color = Color.white;
            }
        });
        PlayerMarker.RefleshAllPlayerColor();

        // Restarts the camera's music from the beginning for the match.
        Camera.main.GetComponent<AudioSource>().time = 0f;
        Camera.main.GetComponent<AudioSource>().Play();

    }

    public void OnGameEnd()
    {
        Debug.Log("[OutdoorGameManager] game end!");
        ActivityLog.GameEnd(MMONetwork.Room);
        isRoomGameStarted = false;
        // FREE mode shows the result after 2 s where the character stands. Team modes announce a
        // win, draw or loss by score, and jump the character back first.
        if (MMONetwork.Room.mode == "FREE")
        {
            BattleMessage.Show("Free Mode Finish!", true);
            SimpleTimer.setTimer(2f, () =>
            {
                ShowResult();
            });
        }
        else
        {
            if (MMONetwork.Room.myTeam.score > MMONetwork.Room.anotherTeam.score)
            {
                BattleMessage.Show("You Win!", true);
            }
            else if (MMONetwork.Room.myTeam.score == MMONetwork.Room.anotherTeam.score)
            {
                BattleMessage.Show("Draw", false);
            }
            else
            {
                BattleMessage.Show("You Lose..", false);
            }
            SimpleTimer.setTimer(2f, () =>
            {
                CharaPosition.JumpTo(OutdoorReport.Report.position, () =>
                {
                    OutdoorReport.SaveCharacterPosition = true;
                    ShowResult();
                });
            });
        }
        OM_Battle.SetActive(false);
        purpose.gameObject.SetActive(true);
        indicator.gameObject.SetActive(true);
        PlayerMarker.RefleshAllPlayerColor();
        AudioUtil.fadeOut(Camera.main.gameObject, 2f);
    }

    public void OnLeaveRoom(Action callback)
	{
		Debug.Log("[OutdoorGameManager] leave room");
        // A running game needs the jump back before the callback; otherwise the callback runs
        // immediately. The HUD is reset either way.
        if (isRoomGameStarted)
        {
            CharaPosition.JumpTo(OutdoorReport.Report.position, () =>
            {
                OutdoorReport.SaveCharacterPosition = true;
                if (callback != null)
                {
                    callback();
                }
            });
            AudioUtil.fadeOut(Camera.main.gameObject, 2f);
        }
        else if (callback != null)
        {
            callback();
        }
		isRoomGameStarted = false;
        OM_Battle.SetActive(false);
        purpose.gameObject.SetActive(true);
        indicator.gameObject.SetActive(true);
        PlayerMarker.RefleshAllPlayerColor();
    }

    public void OnRoomStatusChange(MMORoom oldRoom)
	{
		Debug.Log("[OutdoorGameManager] status changed!");
		MMORoom newroom = MMONetwork.Room;
		// Only the first id in each membership difference is announced: string 330 for an id that
		// left the member list, and 329 for an id that joined.
		if((oldRoom.AllMembers - newroom.AllMembers).Count != 0)
		{
			string id = (oldRoom.AllMembers - newroom.AllMembers)[0];
			GuildAccount.Get(id, a => {
				OutdoorMessageManager.Add(LanguageManager.getString(330).Replace("@@",a.name), OutdoorMessageManager.MessageTag.Battle);
			});
		}
		if((newroom.AllMembers - oldRoom.AllMembers).Count != 0)
		{
			string id = (newroom.AllMembers - oldRoom.AllMembers)[0];
			GuildAccount.Get(id, a => {
				OutdoorMessageManager.Add(LanguageManager.getString(329).Replace("@@",a.name), OutdoorMessageManager.MessageTag.Battle);
			});
		}
	}

    void ShowResult()
    {
		OutdoorSelecter.manager.OnResult();
    }

	/// <summary>
	/// Shows the effect for a titan downed in the room; a null score is ignored.
	/// </summary>
	public void OnTitanDown(MMOScore titan)
	{
		if(titan != null)
		{
			TitanDownEffect.Show(titan.displayedName+LanguageManager.getString(307));
		}
	}
}
