/*
 * Links the player's account to a web portal account. onClickOk locks the form and asynchronously
 * posts the id, password and player id to "user/appauth". done then shows one of three dialogs:
 * failure on a null response, success on "true" (which also sets a flag and returns to Opening),
 * or rejection otherwise. Update makes the go-to-web button bob up and down.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using System;
using static Server;

public class PasswordSettingManager : MonoBehaviour
{
    public UIInput idField;

    public UIInput passField;

    public GameObject button_ok;

    public GameObject button_goweb;

    public GameObject dialogPrehab;

    private Vector3 zeroPoint;

    void Start()
    {
        zeroPoint = button_goweb.transform.localPosition;
    }

    void Update()
    {
        // Bobs around the starting position with an amplitude of one tenth of the sprite height,
        // at 5 radians per second.
        button_goweb.transform.localPosition = zeroPoint + new Vector3(0, Mathf.Cos(Time.time * 5) * (button_goweb.GetComponent<UISprite>().height) / 10);
    }

    public void onClickJump()
    {
        button_ok.GetComponent<UIPlaySound>().Play();
        // Opens the portal site in the external browser.
        UnityEngine.Application.OpenURL("http://portal.example/");
    }

    public void onClickBack()
    {
        button_ok.GetComponent<UIPlaySound>().Play();
        Application.LoadLevel("Opening");
    }


    public void onClickOk()
    {
        Debug.Log("OK");
        // Colliders are disabled to block repeated submissions; done does not re-enable them.
        idField.gameObject.GetComponent<BoxCollider>().enabled = false;
        passField.gameObject.GetComponent<BoxCollider>().enabled = false;
        button_ok.GetComponent<BoxCollider>().enabled = false;

        button_ok.GetComponent<UIPlaySound>().Play();
        PostConnector pc = new PostConnector();
        string method = "user/appauth";
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("id", idField.value);
        data.Add("pass", passField.value);
        data.Add("playerid",Server.Player.myPlayer().playerid);
        // done receives the response object, which it treats as a failure when null.
        pc.sendAsync(method, data, true, done);
    }

    void done(object o)
    {
        Debug.Log("DONE : " + o);
        if (o == null)
        {
            Debug.Log(" FAILED ");
            SimpleDialog.showDialog(dialogPrehab, LanguageManager.getString(175), null, null);
        }
        else
        {
            // Any non-null response other than exactly "true" counts as a rejection; a response
            // that is not a string makes the cast throw.
            if (((string)o).Equals("true"))
            {
                FlagManager.setFlag(FlagManager.FLAG_CONNECTED_PORTAL, true);
                SimpleDialog.showDialog(dialogPrehab, LanguageManager.getString(262), () =>
                {
                    UnityEngine.Application.LoadLevel("Opening");
                }, null);
            }
            else
            {
                SimpleDialog.showDialog(dialogPrehab, LanguageManager.getString(263), null, null);
            }
        }
    }

}
