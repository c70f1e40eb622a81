/*
 * Checks the language choice on a fresh device, and that every string table splits into entries
 * numbered from 0 in order, with the prompt translated away from Japanese.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class LanguageTests : EngineTest
{
	// A fresh device's title sends the user to choose a language.
	[Fact]
	public void Language()
	{
		Application.LoadLevel("Opening");
		Engine.Step();
		Engine.Step();
		Assert.Equal("Language", Application.loadedLevelName);
		UILabel choose = GameObject.Find("choose").GetComponent<UILabel>();
		Assert.Equal("言語を選んでください", choose.text);

		input("type poplist English");
		Assert.Equal(LanguageManager.LANG_EN, LanguageManager.nowLanguage);
		Assert.Equal("Choose a language", choose.text);

		input("click done");
		Assert.True(FlagManager.getFlag(FlagManager.FLAG_LANGUAGE_SELECTED));
		Assert.Equal("Home", Application.loadedLevelName);
		// Puts the language back to Japanese so later tests see the fresh-device default.
		LanguageManager.nowLanguage = LanguageManager.LANG_JA;
	}

	[Fact]
	public void EveryTableSplitsIntoItsIndexedEntries()
	{
		string chooseJa = null;
		foreach (string lang in LanguageManager.LANG_NAMES) {
			ArrayList entries = ScreenUtil.devideDatas(((TextAsset)Resources.Load("string_" + lang)).text, "+");
			Assert.Equal(397, entries.Count);
			for (int i = 0; i < entries.Count; i++) {
				Assert.StartsWith(i + ":", (string)entries[i]);
			}
			// chooseJa is only set once "ja" comes up in LANG_NAMES, so any language listed before
			// it is compared with null.
			string choose = ((string)entries[207]).Split(':')[1];
			if (lang == "ja") chooseJa = choose;
			else Assert.NotEqual(chooseJa, choose);
		}
	}
}
