using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

// The start: plays the engine's part. Each scene that Application.LoadLevel names gets a loader that puts
// the scene's manager on a new GameObject; the scene given (default Opening) is loaded and frames run
// until the game quits or the time given (default 10 s) is up.
public static class Program
{
	static readonly string[,] scenes = {
		{ "Opening", "OpeningManager" },
		{ "Language", "LanguageSelect" },
		{ "Home", "HomeManager" },
		{ "Street", "StreetManager" },
		{ "Main_", "GameManager" },
		{ "Ranking", "RankingManager" },
		{ "Story", "StoryManager" },
		{ "Shop", "ShopManager" },
		{ "Status", "StatusManager" },
		{ "ItemGatya", "ItemGatyaManager" },
		{ "Hotel", "HotelManager" },
		{ "OnlineRoom", "ORManager" },
		{ "Prepare", "PrepareManager" },
		{ "PasswordSetting", "PasswordSettingManager" },
		{ "OutdoorSelecter", "SelectManager" },
		{ "outdoor", "OutDoorManager" },
		{ "Outdoor", "OutDoorManager" },
		{ "Result", "OutdoorResultManager" },
	};

	static Assembly game;

	public static int Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "Opening";
		float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 10f;
		game = Assembly.Load("Assembly-CSharp");
		Engine.realTime = true;
		for (int i = 0; i < scenes.GetLength(0); i++) {
			string manager = scenes[i, 1];
			Engine.RegisterScene(scenes[i, 0], name => load(name, manager));
		}
		Application.LoadLevel(scene);
		Engine.RunUntil(() => Engine.quit, seconds, 1 / 30f);
		Console.WriteLine("[host] " + (Engine.quit ? "quit" : "time up") + " after " + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + " s in scene " + Application.loadedLevelName);
		return 0;
	}

	static void load(string scene, string manager)
	{
		Type type = game.GetType(manager);
		if (type == null) {
			Debug.Log("[host] scene " + scene + ": " + manager + " isn't in the build yet");
			return;
		}
		Debug.Log("[host] scene " + scene + ": " + manager);
		new GameObject(manager).AddComponent(type);
	}
}
