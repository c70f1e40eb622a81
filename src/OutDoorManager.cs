/*
 * Runs the outdoor scene. Start loads horse data, dropped items and the field mesh one after
 * another, then connects to the MMO server and spawns the local player and, for accounts that own
 * one, a horse. Each async step passes its success continuation inward and sends failures to a
 * dialog that returns to the Street scene. After a dropped connection it retries every second.
 * Mission endings leave through BackToScene, which disconnects and resets static flags before
 * loading the next scene.
 */
using System;
using UnityEngine;

public class OutDoorManager : MonoBehaviour
{
    public bool isTitanDebugMode;

    /// <summary>
    /// Set in Start; other scripts reach this scene's instance through it, e.g. OutdoorGameManager
    /// calls CompleteMission.
    /// </summary>
    public static OutDoorManager manager;

    public GameObject blackPrefab;
    /// <summary>
    /// True from a disconnect until _Reconnect succeeds; Disconnected ignores further calls while
    /// it is set.
    /// </summary>
    private bool isReConnecting;

    void Start()
    {
        UILabel status_label = GameObject.Find("OutdoorStatusMessage").GetComponent<UILabel>();
        status_label.text = "Welcome to outside of walls..";
        BlackLoading.Show(0f);
        manager = this;
        //main camera init
        Camera.main.transform.position = CharaPosition.transform.position;

        // The listener stays off until makePlayer's two-second timer turns it back on once the
        // player exists.
        Camera.main.gameObject.GetComponent<AudioListener>().enabled = false;
        CloudScript.instance.Init();
        MMONetwork.DisconnectedDelegate = Disconnected;

        OISetting.ApplySetting();

        // Without MMO mode nothing is loaded, and the black loading screen stays up with only the
        // error text.
        if(!OnlineManager.isMMOMode)
        {
            status_label.text = "Error : MMOMode is false..";
            return;
        }

        Debug.Log("[OutDoorManager] Start downloading HorseDataList..");
        status_label.text = "Downloading HorseDataList..";
        // The steps nest so that each starts only after the previous one finishes; the first
        // failure goes to ConnectFailedAndBackToStreet and skips the rest.
        HorseData.Load(() =>
        {
            Debug.Log("[OutDoorManager] Start downloading DroppedItemList..");
            status_label.text = "Downloading DroppedItemList..";
            DroppedItemManager.Load(() =>
            {
                Debug.Log("[OutDoorManager] Start making mapmesh..");
                status_label.text = "Creating Field..";
                MapManager.manager.Make(() =>
                {
                    Debug.Log("[OutDoorManager] Connecting to the Server.. ");
                    Connect(() =>
                    {
                        Destroy(status_label.gameObject);
                        Destroy(GameObject.Find("BlackMask"));
                        BlackLoading.Dismiss(1f);
                    }, ConnectFailedAndBackToStreet, VersionInvalidAndBackToStreet, status_label);
                });
            }, ConnectFailedAndBackToStreet);
        }, ConnectFailedAndBackToStreet);
    }

    void ConnectFailedAndBackToStreet()
    {
        GameObject.Find("BlackMask").GetComponent<UIWidget>().alpha = 1f;
        BlackLoading.Dismiss(1f);
        SimpleDialog.showDialog(SimpleDialog.DialogType.Inform, LanguageManager.getString(297), ()=>
        {
            Application.LoadLevel("Street");
        }, null);
    }

    /// <summary>
    /// Unlike ConnectFailedAndBackToStreet, this checks for the mask. It is also passed to
    /// _Reconnect, which runs after Start's success path has destroyed BlackMask.
    /// </summary>
    void VersionInvalidAndBackToStreet(string version)
    {
        GameObject mask = GameObject.Find("BlackMask");
        if (mask != null)
        {
            mask.GetComponent<UIWidget>().alpha = 1f;
        }
        BlackLoading.Dismiss(1f);
        // String 391 carries an @@ placeholder that is replaced with the version argument.
        SimpleDialog.showDialog(SimpleDialog.DialogType.Inform, LanguageManager.getString(391).Replace("@@",version), () =>
        {
            Application.LoadLevel("Street");
        }, null);
    }

    public void CloseAndReconnect()
    {
        MMONetwork.DisconnectAndReconnect();
    }

    public void Disconnected()
    {
        if(isReConnecting)
        {
            return;
        }
        // Only a room game that had started needs leaving; Room is cleared once OutdoorGameManager
        // has jumped the character back.
        if (MMONetwork.Room != null && MMONetwork.Room.isGameStarted)
        {
            Debug.Log("[OutdoorManager] Disconnected and leave room.");
            OutdoorGameManager.instance.OnLeaveRoom(() =>
            {
                Debug.Log("[OutdoorManager] Leave room succeed.");
                MMONetwork.Room = null;
            });
        }

        GameObjectExtensions.Children(BasicEnemy.WeakPoint.Root.gameObject).ForEach(g =>
        {
            Destroy(g);
        });

        // Reporting ends first so the report's last position is final. Moving CharaPosition there
        // makes the next Connect spawn the player at that spot, since Connect reads
        // CharaPosition.transform.
        OutdoorReport.EndReporting();
        CharaPosition.transform.position = OutdoorReport.Report.position;

        isReConnecting = true;

        GameObject.Find("UI Root").transform.FindChild("Reconnect").gameObject.SetActive(true);

        _Reconnect();
    }
    /// <summary>
    /// Retries at one-second intervals until a connection succeeds; only a version mismatch ends
    /// the loop, by returning to Street.
    /// </summary>
    private void _Reconnect()
    {
        Debug.Log("[OutDoorManager] StartReconnecting..");
        Connect(() =>
        {
            Debug.Log("[OutDoorManager] Successfully reconnected!");
            GameObject.Find("UI Root").transform.FindChild("Reconnect").gameObject.SetActive(false);
            isReConnecting = false;
        }, () =>
        {
            Debug.Log("[OutDoorManager] Reconnecting failed. try again after 1 second.");
            SimpleTimer.setTimer(1f, _Reconnect);
        }, VersionInvalidAndBackToStreet);
    }

	/// <summary>
	/// Refreshes the account, connects to the MMO server, then snaps CharaPosition onto the field
	/// mesh, turns it away from (3000, 3000) and builds the player there. debugLabel is passed only
	/// from Start, so reconnects update no status text.
	/// </summary>
	void Connect(Action succeed, Action failed, Action<string> versionInvalid, UILabel debugLabel = null)
    {
        Transform t = CharaPosition.transform;
		Debug.Log ("[OutDoorManager] Start Refleshing ..");
        if (debugLabel != null)
        {
            debugLabel.text = "Refreshing the account data..";
        }
		GuildAccount.RefleshMe ((GuildAccount.Account a) => {
			Debug.Log("[OutDoorManager] Refleshing Complete!");
			Debug.Log("[OutDoorManager] Check Already Login..");
            if (debugLabel != null)
            {
                debugLabel.text = "Connecting to the MMOServer..";
            }
			// An existing local player is treated as a failure rather than creating a second one.
			MMONetwork.Connect(GuildAccount.PlayerId, () => {
				if(Player.myPlayer == null)
				{
					t.position = MapManager.manager.GetMeshPosition(t.position);
					t.LookAt(t.position+GetOutSideDirection(t.position));
					Debug.Log ("[OutDoorManager] Creating PlayerObject.."+t.position);
                    makePlayer (t, succeed, failed, debugLabel);
				}
				else
				{
					Debug.LogError("[OutdoorManager] Player is already existed.");
                    if (debugLabel != null)
                    {
                        debugLabel.text = "Error : Player is already existed in this world..";
                    }
					failed();
				}
			}, failed, versionInvalid);
		}, failed);
	}

    /// <summary>
    /// Spawns the networked player, named after the player id. Once it exists, this copies t's
    /// rotation, queues the horse and, two seconds later, finishes setup and calls succeed.
    /// </summary>
    void makePlayer(Transform t, Action succeed, Action failed, UILabel debugLabel = null)
    {
        if(debugLabel != null)
        {
            debugLabel.text = "Creating PlayerObject..";
        }
        MMONetwork.Instantiate(PlayerParameters.myParam().character.prehabName(), t.position, t.transform.rotation, "PlayerOf" + GuildAccount.PlayerId, (g) =>
        {
            if (Player.myPlayer == null)
            {
                if (debugLabel != null)
                {
                    debugLabel.text = "Recreating PlayerObject in fer seconds..";
                }
                SimpleTimer.setTimer(1f, () =>
                {
                });
            }
            else
            {
                Debug.Log("[OutDoorManager] All ready!");
                if (debugLabel != null)
                {
                    debugLabel.text = "Game is ready and will be started in few seconds..";
                }
                g.transform.rotation = t.rotation;
                // A horse is built only for accounts that own one; the short timer runs makeHorse
                // outside this callback.
                if (GuildAccount.Me.myHorse != null)
                {
                    SimpleTimer.setTimer(0.01f, () =>
                    {
                        makeHorse();
                    });
                }

                // The two-second delay also holds back succeed, so Start's loading screen lifts
                // only after this block.
                SimpleTimer.setTimer(2, () =>
                {
                    BackGroundManager.instance.Show();
                    Camera.main.gameObject.GetComponent<AudioListener>().enabled = true;
                    OutdoorReport.StartReporting();
                    // HP is taken from the report. A value below zero aborts the mission, and
                    // because BackToScene loads the scene only after a one-second timer, succeed
                    // still runs right after.
                    Player.myPlayer.param.hp = OutdoorReport.Report.PlayerLife;
					HPManager.Set(Player.myPlayer.param.hp / Player.myPlayer.param.life);
                    if (Player.myPlayer.param.hp < 0)
                    {
                        AbortMission();
                    }

                    succeed();
                });
            }
        });
    }

    void makeHorse()
    {
		Vector3 horsePosition = OutdoorReport.Report.horsePosition;
		// The horse goes back to its reported x and z, with y reset to the ground level there.
		horsePosition = new Vector3 (horsePosition.x,HorseScript.GetGroundLevel (horsePosition), horsePosition.z);
            if (OnlineManager.isMMOMode)
            {
				MMONetwork.Instantiate("Outdoor/Horse_Prefab", horsePosition, Player.myPlayer.transform.rotation, "HorseOf" + GuildAccount.PlayerId, (g) =>
                {
                    // After a second, the networked horse turns to match the player and is mounted
                    // automatically only if it is within 10 units of them.
                    SimpleTimer.setTimer(1f, () =>
                    {
                        g.transform.rotation = Player.myPlayer.transform.rotation;
                        if((g.transform.position - Player.myPlayer.transform.position).magnitude < 10)
                        {
                            HorseScript.myHorse.RideOn(Player.myPlayer);
                            CameraWork.resetRotation();
                        }

                    });
                });
            }
            else
            {
				HorseScript.myHorse = ((GameObject)Instantiate(Resources.Load ("Outdoor/Horse_Prefab"), horsePosition, Quaternion.identity)).GetComponent<HorseScript>();
            }
    }

    void Update()
    {
    }

    /// <summary>
    /// Leaves with the report kept, unlike AbortMission, which clears it, and CompleteMission,
    /// which logs it and hands it to the result scene.
    /// </summary>
    public void SuspendMission()
    {
        OutdoorReport.EndReporting();
        BackToScene("Street");
    }

    public void AbortMission()
    {
        OutdoorReport.EndReporting();
        OutdoorReport.Clear();
        BackToScene("Street");
    }

    public void CompleteMission()
    {
		ActivityLog.MissionEnd(OutdoorReport.Report);
        OutdoorResultManager.report = OutdoorReport.Report;
        OutdoorReport.EndReporting();
        OutdoorReport.Clear();
        BackToScene("Result");
    }

    /// <summary>
    /// Statics outlive a scene load, so the MMO flag, enemy list and room flag are reset inside the
    /// timer just before loading; the one-second wait matches the black fade.
    /// </summary>
    void BackToScene(string scene)
    {
        MMONetwork.DisConnect();
        BlackLoading.Show(1f);
        SimpleTimer.setTimer(1f, () =>
        {
            OnlineManager.isMMOMode = false;
            EnemyManager.enemies = null;
            OutdoorGameManager.isRoomGameStarted = false;
            Application.LoadLevel(scene);
        });
    }

    public void GetDroppedItem(DroppedItemData data)
    {
        ActivityLog.ItemGet(data);
        OutdoorReport.Report.droppedItem.Add(data);
        // String 308's @@@ is replaced with the item's Japanese name when the language is
        // Japanese, otherwise with its English name.
        string msg = LanguageManager.getString(308).Replace("@@@", LanguageManager.nowLanguage == LanguageManager.LANG_JA ? data.name : data.englishName);
        OutdoorMessageManager.Add(msg, OutdoorMessageManager.MessageTag.System);
    }

    /// <summary>
    /// Returns the flat unit direction from (3000, 0, 3000) to pos, with y set to 0 by ChangeY;
    /// e.g. pos (3000, 50, 4000) gives (0, 0, 1). OutdoorGameManager.Update measures distance from
    /// the same origin.
    /// </summary>
    Vector3 GetOutSideDirection(Vector3 pos)
    {
        return ScreenUtil.ChangeY(pos - new Vector3(3000, 0, 3000), 0).normalized;
    }
}
