/*
 * Opens a web view on the exterior page and turns its messages into scene changes: "next" loads
 * OutdoorSelecter and "return" loads Street.
 */
using UnityEngine;
using System;

public class PrepareManager : MonoBehaviour 
{
		AudioSource sound;
		bool inTransition;

		void Start ()
		{
				WebViewManager.ShowWebView(ZenveTraConnecter.GetWebViewAddress("/exterior/"),OnReceive);
				sound = this.GetComponent<AudioSource>();
				inTransition = false;
		}

		private void OnReceive(string msg){
				if(inTransition) return;
				sound.Play ();
				// Messages arrive percent-encoded and are decoded before matching.
				msg = Uri.UnescapeDataString(msg);
				Debug.Log("[WebView] " + msg);
				MessageHandle(msg, "next", s => 
				{
						goExterior();
				});
				MessageHandle(msg, "return", s => 
				{
						Application.LoadLevel("Street"); 
				});
		}
			
		/// <summary>
		/// Runs Handler on the text after the prefix, so "next42" passes "42". Every message is
		/// checked against each name.
		/// </summary>
		private void MessageHandle(string sentence, string HandleName, Action<string> Handler) {
				if (sentence.StartsWith(HandleName)) {
						Handler.Invoke(sentence.Substring(HandleName.Length));
				}
		}
		
		void goExterior ()
		{
				Application.LoadLevel ("OutdoorSelecter");
		}
}
