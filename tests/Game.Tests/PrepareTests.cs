/*
 * Reaches Prepare from mission select and checks the web view's address: its path with the player
 * id, its query fields and an s_sig made of SHA-512 hashes. hash gives the Base64 SHA-512 of UTF-8
 * text. The signature is rebuilt from the query's own s_query and s_utc. page is called a second
 * time because "next" leaves the scene.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

// Mission select's exterior tab leads to Prepare, whose web view opens the exterior page at the address
// ZenveTraConnecter signs; the page's "next" leads to OutdoorSelecter and its "return" to Street.
public class PrepareTests : ServersTest
{
	static WebViewObject page()
	{
		MissionSelectTests.missionSelect();
		input("click Exterior");
		input("click Question(Clone)/okButton");
		Assert.True(waitFor(() => Application.loadedLevelName == "Prepare"));
		Engine.Step();
		return UnityEngine.Object.FindObjectOfType<WebViewObject>();
	}

	static string hash(string text)
	{
		return Convert.ToBase64String(System.Security.Cryptography.SHA512.HashData(Encoding.UTF8.GetBytes(text)));
	}

	[Fact]
	public void Prepare()
	{
		player("p15", "Sota");
		StreetTests.guildAccount(servers);
		// Sets the private static _client to null before the page is opened.
		typeof(ZenveTraConnecter).GetField("_client", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

		string[] parts = page().url.Split('?');
		Assert.Equal("http://guild.gameservice.example/users/p15/exterior/", parts[0]);
		var q = parts[1].Split('&').ToDictionary(p => p.Substring(0, p.IndexOf('=')), p => p.Substring(p.IndexOf('=') + 1));
		Assert.Equal(new[] { "ja", "android", "2.0.0", GuildAccount.Password, "ZALTETO_WEB", "p15" }, new[] { q["lang"], q["os"], q["ver"], q["pass"], q["s_aid"], q["s_uid"] });
		string baseHash = hash(q["s_query"] + q["s_utc"]);
		// A Base64 SHA-512 digest is 88 characters, so 44 splits the base hash in half: the first
		// half is hashed with the user id, the second with s_utc, and the two are joined.
		Assert.Equal(hash(baseHash.Substring(0, 44) + "p15") + hash(baseHash.Substring(44) + q["s_utc"]), q["s_sig"]);
		input("page next");
		Assert.Equal("OutdoorSelecter", Application.loadedLevelName);

		// Prepare is entered again for the return path.
		page();
		input("page return");
		Assert.Equal("Street", Application.loadedLevelName);
	}
}
