/*
 * Draws a name tag over a target object, showing name, guild, picture and a gauge. Show
 * instantiates the prefab, caches its child widgets and fills them. Each frame, Update fades and
 * shrinks the tag with its distance from the main camera and moves its anchor to the target's
 * screen point. The tag is hidden when it is too far away, behind the camera, or while the camera
 * has an auto-lock target. Tapping opens a player dialog, and RefleshAllPlayerColor recolours
 * every tag by finding objects named PlayerMarker under the UI root.
 */
using UnityEngine;
using System.Collections;

public class PlayerMarker : MonoBehaviour
{
    public const float MAX_DISTANCE = 50f;
    public const float MIN_DISTANCE = 10f;

    /// <summary>
    /// Set by OnTapped after it opens a dialog. Taps are ignored while it is true, and this class
    /// never clears it.
    /// </summary>
    public static bool isLocked;
	public static bool isDisabled;

    /// <summary>
    /// Size taken from the UIStretch at Start. Each frame scales this stored size rather than the
    /// current one, so the shrinking does not compound.
    /// </summary>
    private Vector2 originalSize;
    private Vector3 offset;

    private UILabel label;
    private UILabel guild;
    private UITexture texture;
    private UIAnchor container;
	private UISlider slider;

    private GameObject target;
    private GuildAccount.Account info;


    bool isMe
    {
        get
        {
            return GuildAccount.PlayerId == info.id;
        }
    }

	bool isHidden
	{
		get{ 
			if( CameraWork.autolockTarget!=null )
			{
				return true;
			}

			return false;
		}
	}

    void Start()
    {
        GetComponent<UIWidget>().alpha = 1;
        // The gauge is hidden on the local player's own tag and on every tag in the OnlineRoom
        // scene.
        if (isMe || Application.loadedLevelName == "OnlineRoom")
        {
            slider.alpha = 0;
        }
        originalSize = GetComponent<UIStretch>().relativeSize;
        ScreenUtil.RestoreUICamera(gameObject);
    }

    void Update()
    {
        try
        {
		if( target==null )
		{
			Debug.LogWarning ("[PlayerMarker] Target is null.");
		}

		if(Camera.main==null)
		{
			Debug.LogWarning ("[PlayerMarker] Camera is null.");
		}

		// Any exception during this frame, such as a destroyed target, sends control to the catch,
		// which destroys the marker.
		float mag =  (Camera.main.transform.position - target.transform.position).magnitude;
		if (mag > MAX_DISTANCE || isHidden || isDisabled)
        {
            GetComponent<UIWidget>().alpha = 0;
            return;
        }
		// An angle over 90 degrees means the target is behind the camera, so the tag is hidden
		// instead of placed at a screen point.
		if( Vector3.Angle(Camera.main.transform.forward , target.transform.position - Camera.main.transform.position)>90 )
		{
			GetComponent<UIWidget>().alpha = 0;
			return;
		}

        // Example: at 30 units the ratio is 1 - 20/40 = 0.5, so alpha is 0.5, the size halves and
        // the anchor shifts right by originalSize.x / 8. At 10 units or closer the ratio stays 1;
        // past 50 units the tag is already hidden.
        var ratio = 1f - Mathf.Max(0f, (mag - MIN_DISTANCE)) / 40f;
        GetComponent<UIWidget>().alpha = ratio;
        Vector2 relativeP = Camera.main.WorldToScreenPoint(target.transform.position + offset);
        relativeP = FingerManager.ScreenPoint2Ratio(relativeP);
        container.relativeOffset = relativeP + Vector2.right * originalSize.x * (1 - ratio) / 4f;
        GetComponent<UIStretch>().relativeSize = originalSize * ratio;
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("[PlayerMarker] Player missing.\n" + e.ToString());
            Destroy(gameObject);
        }
    }

    public void setValue(float value)
    {
        slider.value = value;
    }

    public void OnTapped()
    {
        if (isLocked)
        {
            return;
        }
        Debug.Log("tapped : " + info.id);



        var prefab = (GameObject)Instantiate(Resources.Load("player_dialog"));
        ScreenUtil.shakeUI(prefab, 0.3f);
        prefab.GetComponent<PlayerDialog>().info = info;
        prefab.GetComponent<PlayerDialog>().texSrc = texture.mainTexture;
        ScreenUtil.RestoreUICamera(prefab);
        isLocked = true;
    }

    public static PlayerMarker Show(GameObject _target, Vector3 targetOffset, GuildAccount.Account _info)
    {
        GameObject instance = (GameObject)Instantiate(Resources.Load("PlayerMarker"));
        // RefleshAllPlayerColor finds markers by this exact name.
        instance.name = "PlayerMarker";
        PlayerMarker marker = instance.GetComponent<PlayerMarker>();
        marker.offset = targetOffset;
        marker.target = _target;
        marker.info = _info;
        marker.texture = instance.transform.FindChild("M_Texture").gameObject.GetComponent<UITexture>();
        marker.label = instance.transform.FindChild("M_Name").gameObject.GetComponent<UILabel>();
        marker.guild = instance.transform.FindChild("M_Guild").gameObject.GetComponent<UILabel>();
        marker.container = instance.GetComponent<UIAnchor>();
        marker.slider = instance.transform.FindChild("M_Gage").gameObject.GetComponent<UISlider>();
        marker.SetPlayerColor();
        // The tag starts invisible until the first Update computes its alpha.
        marker.GetComponent<UIWidget>().alpha = 0;
        marker.label.text = marker.info.name;
        marker.guild.text = marker.info.guildObj.name;
        if (marker.info.guildObj.name == "melvolor.example")
        {
            marker.guild.effectColor = Color.white;
            marker.guild.color = Color.blue;
        }

        if (_info.profilePic != null)
        {
            marker.StartCoroutine("loadImage");
        }

        return marker;
    }

    public static void RefleshAllPlayerColor()
    {
        Debug.Log("[PlayerMarker] Reflesh All Player Color");
        GameObject.Find("UI Root").ChildrenRecursive()
            .Filter(g => { return g.name == "PlayerMarker"; })
            .Map<PlayerMarker>(g => g.GetComponent<PlayerMarker>())
            .ForEach(p => p.SetPlayerColor());
    }

    public void SetPlayerColor()
    {
        label.color = Color.white;
        if (OutdoorGameManager.isRoomGameStarted)
        {
            // A player found in both teams ends up blue, since the blue check runs last. Before
            // the room game starts, every label stays white.
            if (MMONetwork.Room.redTeam.IsTeamMate(info.id))
            {
                label.color = Color.red;
            }
            if (MMONetwork.Room.blueTeam.IsTeamMate(info.id))
            {
                label.color = Color.blue;
            }
        }
    }

    IEnumerator loadImage()
    {
        var www = new WWW(info.profilePic);
        yield return www;
        texture.mainTexture = www.texture;
    }

    public void ShowAntena()
    {
        var antena = transform.FindChild("Antenna").gameObject;
        // Calls made while the antenna is already showing are ignored, so only one 2 second timer
        // turns it off.
        if (!antena.activeInHierarchy)
        {
            antena.SetActive(true);
            SimpleTimer.setTimer(2f, () =>
            {
                antena.SetActive(false);
            });
        }
    }
}
