/*
 * Sends a form-encoded POST on a background thread while a loading overlay shows, then hands the
 * response body to a callback through that overlay's end method. sendAsync picks the overlay,
 * starts the timeout, stores the request state and starts the thread. The request thread and the
 * timeout timer race through Server.claimEnd on endLock and querySucceed, so only the one that
 * claims first calls end; a timeout passes null instead of a body. One instance holds the state of
 * one request.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Linq;
using System.Threading;

public class PostConnector
{
	private static GameObject NowLoadingPrehab,ORNowLoadingPrehab;
		NowLoading n;
		Loading l;
		public static string URL = "http://api.game-server.example/";
		bool querySucceed;
		string address;
		Dictionary<string, string> postdata;
		Server.OnGetInfo onGetInfo;
		bool isShowLoading;
		readonly object endLock = new object ();
	
			
		/// <summary>
		/// With isShowLoading, the NowLoading prefab is shown, or ORNowLoading in the OnlineRoom
		/// scene; otherwise Loading is used.
		/// </summary>
		public void sendAsync (string address, Dictionary<string, string> postdata,bool isShowLoading, Server.OnGetInfo onGetInfo)
		{
				if (isShowLoading){
			
						if(Application.loadedLevelName.Equals("OnlineRoom")){
								ORNowLoadingPrehab=(GameObject)Resources.Load("ORNowLoading");
								n = NowLoading.show (ORNowLoadingPrehab);
						}else{
								NowLoadingPrehab=(GameObject)Resources.Load("NowLoading");
								n = NowLoading.show (NowLoadingPrehab);
						}
				} else {
						l = Loading.show ();
				}
				setTimeout (isShowLoading, onGetInfo);
				this.address = address;
				this.postdata = postdata;
				this.onGetInfo = onGetInfo;
				this.isShowLoading = isShowLoading;
				RequestThread=new Thread(new ThreadStart(send));
				RequestThread.Start();
		}
	
		Thread RequestThread;
		private void send ()
		{
				// Every key and value is escaped and pairs are joined with &, so {a: "x y"}
				// becomes a=x%20y. The escaped text is pure ASCII, which is why ASCII encoding
				// loses nothing.
				string parameters = String.Join ("&", postdata.Select ((pair) => {
						return String.Format ("{0}={1}", Uri.EscapeDataString (pair.Key), Uri.EscapeDataString (pair.Value.ToString ()));
				}).ToArray<String> ());
		
				Byte[] postBytes = Encoding.ASCII.GetBytes (parameters);
		
				Debug.Log ("sendAsync to :" + URL + address);
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create (URL + address);
				request.Method = "POST";
				request.ContentType = "application/x-www-form-urlencoded";
				using(Stream postStream = request.GetRequestStream()){
						postStream.Write(postBytes,0,postBytes.Length);
				}
				// An exception from here on ends the thread before end is reached, leaving only
				// the timer to deliver.
				Stream resStream = request.GetResponse ().GetResponseStream ();
				
				StreamReader sr = new StreamReader (resStream, Encoding.UTF8);
				
				string resultp = sr.ReadToEnd ();
				sr.Close ();
				Debug.Log ("request Done ");
			
				// The flag is claimed before the result is delivered; if the timer claimed it first,
				// end is not called again.
				if (!Server.claimEnd (endLock, ref querySucceed)) {
					return;
				}
				if (!isShowLoading) {
					l.end (onGetInfo, resultp);
				} else {
					n.end (onGetInfo, resultp);
				}
		}
	
		/// <summary>
		/// Resets querySucceed before each request. When onGetInfo is null the timer claims
		/// nothing, so a later response can still end the overlay.
		/// </summary>
		void setTimeout (bool isShowLoading, Server.OnGetInfo onGetInfo)
		{
				querySucceed = false;
				SimpleTimer.setTimer (Server.CONSTANT_TIME_OUT, () => {
						if (onGetInfo != null && Server.claimEnd (endLock, ref querySucceed)) {
								if (onGetInfo != null) {
										Debug.LogWarning ("TIME OUT");
										if (!isShowLoading) {
												l.end (onGetInfo, null);
										} else {
												n.end (onGetInfo, null);
										}
								}
						}
				});
		}
	
	


}
