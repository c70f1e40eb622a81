/*
 * Keeps one static report of an outdoor session (elapsed time, camera and horse positions, player
 * life, dropped items and killed titans) and stores it as a JSON string in SecurePrefs under a
 * single key. Load restores the report or starts a fresh one. StartReporting sets a flag and arms
 * a repeating timer whose callback calls Save while the flag holds. EndReporting clears the flag,
 * so the callback returns false and the loop ends. Report must be non-null before Save runs, since
 * Save writes to it without checking.
 */
using UnityEngine;

public class OutdoorReport {
    private const string PrefsKey = "outdoor_report";

    public static OutdoorReport Report;
    private static bool isReporting;
    /// <summary>
    /// Real time of the last save. Save adds the gap since then to Report.time, so time sums the
    /// reporting seconds across saves and, after Load, across sessions.
    /// </summary>
    private static float prevSaveTime;

    public float time { get; set; }
    public Vector3 position { get; set; }
    public Vector3 horsePosition { get; set; }
    public float PlayerLife { get; set; }
    public ListX<DroppedItemData> droppedItem { get; set; }
    public ListX<MMOTitan> killedTitans { get; set; }

    /// <summary>
    /// When false, Save still stores life and time but leaves the stored positions untouched.
    /// </summary>
    public static bool SaveCharacterPosition;

	public OutdoorReport ()
	{
        droppedItem = new ListX<DroppedItemData>();
        killedTitans = new ListX<MMOTitan>();
        // A new report takes its starting life from the player parameters; later saves overwrite
        // it with the live hp.
        PlayerLife = PlayerParameters.myParam().life;
	}

    public static bool isReportDataExisting
    {
        get { return SecurePrefs.GetString(PrefsKey, string.Empty) != string.Empty; }
    }

    public static bool Load()
    {
        var str = SecurePrefs.GetString(PrefsKey, string.Empty);
        if (str == string.Empty)
        {
            Report = new OutdoorReport();
            return false;
        }
        else
        {
            // Returns true only when a stored string existed and was parsed into Report; otherwise
            // Report is a fresh empty report.
            Report = KSParser.Parse(str).ToObject<OutdoorReport>();
            return true;
        }
        
    }

    public static void Save()
    {
        if (SaveCharacterPosition)
        {

            // An invalid camera position is logged and skipped, so the last good position stays in
            // the report.
            if(ScreenUtil.isInvalidValue(Camera.main.transform.position))
            {
                Debug.LogWarning("[OutdoorReport] CameraPosition is invalid value : "
                        +Camera.main.transform.position);
            }
            else
            { 
                Report.position = Camera.main.transform.position;
            }
            if (HorseScript.myHorse != null)
            {
                if(ScreenUtil.isInvalidValue(HorseScript.myHorse.transform.position))
                {
                    Debug.LogWarning("[OutdoorReport] HorsePosition is invalid value : "
                            + HorseScript.myHorse.transform.position);
                }
                else
                {
                    Report.horsePosition = HorseScript.myHorse.transform.position;
                }
            }
            
        }

        Report.PlayerLife = Player.myPlayer.param.hp;
        // Example: if the last save was at 100 s and now it is 101 s, this adds 1 s and
        // prevSaveTime moves to 101.
        Report.time += Time.realtimeSinceStartup - prevSaveTime;
        prevSaveTime = Time.realtimeSinceStartup;
        SecurePrefs.SetString(PrefsKey, KSParser.ParseObj(Report).ToJsonString());
    }

    public static void SetPosition(Vector3 position)
    {
        if (Report == null)
        {
            Load();
        }
        // The horse and the player are both placed at the given point, and the report is written
        // at once instead of waiting for the timer.
        Report.horsePosition = position;

        Report.position = position;
        Debug.Log("Save Position :" + position);
        SecurePrefs.SetString(PrefsKey, KSParser.ParseObj(Report).ToJsonString());
    }

    public static void Clear()
    {
        SecurePrefs.DeleteKey(PrefsKey);
    }

    public static void StartReporting()
    {
        Debug.Log("[OutdoorReport] start reporting ...");
        prevSaveTime = Time.realtimeSinceStartup;
        isReporting = true;
        SaveCharacterPosition = true;

        CyclicTimer.WhileAsync(() =>
        {
            if(isReporting){Save();}

            return isReporting;
        }, 1f);

    }

    public static void EndReporting()
    {
        Debug.Log("[OutdoorReport] end reporting ...");
        isReporting = false;
    }
}
