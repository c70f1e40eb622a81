using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

// Job 15: the exterior page opens in the web view at the address ZenveTraConnecter signs; its "next" leads to
// OutdoorSelecter and its "return" to Street.
public class PrepareTests : ServersTest
{
	static WebViewObject page()
	{
		Application.LoadLevel("Prepare");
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
		GuildAccount.PlayerId = "p15";
		GuildAccount.Password = "secret";
		typeof(ZenveTraConnecter).GetField("_client", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Engine.RegisterScene("Prepare", _ => {
			GameObject go = new GameObject("PrepareManager");
			go.AddComponent<AudioSource>();
			go.AddComponent<PrepareManager>();
		});
		Engine.RegisterScene("OutdoorSelecter", _ => { });
		Engine.RegisterScene("Street", _ => { });

		WebViewObject exterior = page();
		string[] parts = exterior.url.Split('?');
		Assert.Equal("http://guild.gameservice.example/users/p15/exterior/", parts[0]);
		var q = parts[1].Split('&').ToDictionary(p => p.Substring(0, p.IndexOf('=')), p => p.Substring(p.IndexOf('=') + 1));
		Assert.Equal(new[] { "ja", "android", "2.0.0", "secret", "ZALTETO_WEB", "p15" }, new[] { q["lang"], q["os"], q["ver"], q["pass"], q["s_aid"], q["s_uid"] });
		string baseHash = hash(q["s_query"] + q["s_utc"]);
		Assert.Equal(hash(baseHash.Substring(0, 44) + "p15") + hash(baseHash.Substring(44) + q["s_utc"]), q["s_sig"]);

		exterior.SendMessageFromPage("next");
		Assert.Equal("OutdoorSelecter", Application.loadedLevelName);
		page().SendMessageFromPage("return");
		Assert.Equal("Street", Application.loadedLevelName);
	}
}
