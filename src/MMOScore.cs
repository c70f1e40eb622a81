/// <summary>
/// Holds one titan score entry of a team, with a display name built by MMOTitan._DisplayedName from
/// the Japanese or English name, depending on the current language.
/// </summary>
public class MMOScore {

	public string titanId {get; set;}
	public string titanPrefabName {get; set;}
	public int lv{get; set;}
	public int score{get; set;}

	
	public string userId{get; set;}
	public string name{get; set;}
	public string englishName{get; set;}

	public string displayedName { get {
			if(LanguageManager.nowLanguage == LanguageManager.LANG_JA) {
				return MMOTitan._DisplayedName(name, lv);
			}
			return MMOTitan._DisplayedName(englishName, lv);
		}
	}
}
