/*
 * Describes one titan from room data, mapping its prefab path to a numeric type and building a
 * name tagged with its level in the current language.
 */
using System;
using UnityEngine;

public class MMOTitan {
	public string id  {get;set;}
	public string initdata {get;set;}
	public int level  {get;set;}
	public int levelBand {get;set;}
	public string prefabPath  {get;set;}
	public string name {get;set;}
	public string englishName {get;set;}
	public int score {get;set;}
	
	public int prefabType {
		get {
			// The five known prefab paths map to 1 through 5; any other path logs an error and
			// yields 0.
			switch(prefabPath) {
				case "kyojin_richard":
					return 1;
				case "kyojin_louie":
					return 2;
				case "kyojin_gordon":
					return 3;
				case "kyojin_tommy":
					return 4;
				case "kyojin_female":
					return 5;
				default:
					Debug.LogError("[MMORoom] " + prefabPath + " is not registered.");
					return 0;
			}
		}
	}

	//KSからプロパティ毎に吸い出すので使ってはいけない
	public string displayedName { get {
			if(LanguageManager.nowLanguage == LanguageManager.LANG_JA) {
				return _DisplayedName(name, level);
			} else {
				return _DisplayedName(englishName, level);
			}

		}
	}

	public static string _DisplayedName(string name, int level) {
		// Replaces @@ in localized string 311 with the level and appends the result to the name,
		// so level 12 puts 12 where @@ was.
		return name + LanguageManager.getString(311).Replace("@@", level.ToString());
	}
}
