using System;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;

//	Server.Requestのコマンド文字列をゲームAPIへ送り、返ってきた文字列を返す
public class APIConnecter
{
	public static string URL = "http://api.game-server.example/api";
	const string VERSION = "2.0.0";

	public static string playerid;
	public static string playername;

	public static string getOS ()
	{
#if UNITY_ANDROID
		return "android";
#elif UNITY_IPHONE
		return "ios";
#else
		return "editor";
#endif
	}

	//	取得系（get…）はGET
	public static string Request (string command)
	{
		return send ("GET", command);
	}

	//	登録・更新系はPOST
	public static string RequestInSecure (string command)
	{
		return send ("POST", command);
	}

	//	返信がない、または失敗したらnull
	static string send (string method, string command)
	{
		string parameters = "q=" + Uri.EscapeDataString (command) + "&playerid=" + Uri.EscapeDataString (playerid ?? string.Empty)
			+ "&playername=" + Uri.EscapeDataString (playername ?? string.Empty) + "&os=" + getOS () + "&ver=" + VERSION;
		try {
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create (method == "GET" ? URL + "?" + parameters : URL);
			request.Method = method;
			if (method == "POST") {
				byte[] postBytes = Encoding.ASCII.GetBytes (parameters);
				request.ContentType = "application/x-www-form-urlencoded";
				using (Stream postStream = request.GetRequestStream ()) {
					postStream.Write (postBytes, 0, postBytes.Length);
				}
			}
			using (StreamReader sr = new StreamReader (request.GetResponse ().GetResponseStream (), Encoding.UTF8)) {
				string reply = sr.ReadToEnd ();
				return reply == string.Empty ? null : reply;
			}
		} catch (WebException e) {
			Debug.LogWarning ("[APIConnecter] " + command + " : " + e.Message);
			return null;
		}
	}
}
