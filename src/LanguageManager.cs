/*
 * Loads per-language string tables from Resources text assets and serves entries either by index
 * or by matching Japanese text. The chosen language index is kept in PlayerPrefs. The first read
 * of nowLanguage loads the tables, and setting it saves the choice and reloads. A Japanese table
 * is always kept alongside as the fallback when the current table lacks an entry. Each entry has
 * the form number:text, and the tables are divided by ScreenUtil.devideDatas with the '+'
 * separator.
 */
using UnityEngine;
using System.Collections;

public class LanguageManager  : MonoBehaviour {

	private static ArrayList lang_strings   = null;
	private static ArrayList lang_strings_ja= null;
	/// <summary>
	/// PlayerPrefs key for the chosen language index; an unset key reads as 0, which is LANG_JA.
	/// </summary>
	private const string PREFS_FLAG= "102";

	//各言語のインデックス　追加する場合は以下の配列も
	public static int LANG_JA = 0;
	public static int LANG_EN = 1;
	public static int LANG_KO = 2;
	public static int LANG_ZH = 3;
	public static int LANG_ES = 4;
	/// <summary>
	/// Indexed by the LANG_ constants above, and each name forms the resource path
	/// string_&lt;name&gt;, so the order must match those values.
	/// </summary>
	public static string[] LANG_NAMES = {"ja", "en", "ko", "zh", "es"};

	/// <summary>
	/// Starts as Japanese but is overwritten from PlayerPrefs on the first read of nowLanguage.
	/// </summary>
	private static int _nowLanguage = LANG_JA;

	/// <summary>
	/// Indices of named entries of the string tables.
	/// </summary>
	public static class StringTableIndex
	{
		/// <summary>
		/// Values are row indices into the tables, e.g. getString(COLUMN_OPEN) returns entry 70 of
		/// the current language.
		/// </summary>
		public const int COLUMN_OPEN = 70;
		public const int COLUMN_CLOSE = 71;
		public const int COLUMN_NO_SELECTED_MISSION = 72;
		public const int COLUMN_SELECTED_MISSION = 73;
		public const int COLUMN_STAMINA = 74;
		public const int COLUMN_READY = 75;
		public const int COLUMN_NOT_READY = 76;
		public const int COLUMN_OPEN_LOGIN_PAGE = 77;
		public const int COLUMN_INVALID_USERNAME = 79;
		public const int COLUMN_T_YOUR_INVITE_CODE = 80;
		public const int COLUMN_MAKE_YOUR_NAME_WITH_THIS_NAME = 81;
		public const int COLUMN_ALREADY_EXIST_USERNAME = 82;
		public const int COLUMN_FAILED_TO_RESISTER_US = 83;
		public const int COLUMN_CANT_ACCESS_TO_MAILBOX = 84;
		public const int COLUMN_OPEN_WEBPAGE = 85;
		public const int COLUMN_CAMPAIGN = 86;
		public const int COLUMN_THIS_VERSION_EXPIRED = 87;
		public const int COLUMN_WHY_KANA_SD = 88;
	}


	public static int nowLanguage
	{
		get 
		{
			// lang_strings doubles as the loaded flag: the first read pulls the saved index and
			// loads both tables.
			if(lang_strings == null) {
				_nowLanguage = PlayerPrefs.GetInt(PREFS_FLAG);
				load(_nowLanguage);
			}
			return _nowLanguage;
		}
		set
		{
			// Persist the choice before loading it, so the next session starts in the same
			// language.
			PlayerPrefs.SetInt(PREFS_FLAG, value);
			load(value);
			_nowLanguage = value;
		}
	}

	/// <summary>
	/// 指定した言語を読み込む
	/// </summary>
	/// <param name="lang">読み込む言語のインデックス</param>
	static void load(int lang)
	{
		// For index 1 this loads string_en; the asset is instantiated and its text divided into
		// entries.
		lang_strings = ScreenUtil.devideDatas(((TextAsset)Instantiate(Resources.Load("string_" + LANG_NAMES[lang]))).text, "+");
		// Non-Japanese languages keep a separate Japanese copy for fallbacks; for Japanese both
		// fields share one list.
		if (lang != LANG_JA) {
			lang_strings_ja = ScreenUtil.devideDatas(((TextAsset)Instantiate(Resources.Load("string_ja"))).text, "+");
		} else {
			lang_strings_ja = lang_strings;
		}
	}

	/// <summary>
	/// デフォルト言語を読み込む
	/// </summary>
	public static void loadDefaultLanguage()
	{
		// systemLanguage names are compared as text; any Chinese variant matches through
		// StartsWith, and unlisted languages fall back to English. Assigning through the setter
		// also saves the choice.
		if (Application.systemLanguage.ToString().Equals("Japanese")) {
			nowLanguage = LANG_JA;
		} else if (Application.systemLanguage.ToString().Equals("Korean")) {
			nowLanguage = LANG_KO;
		} else if (Application.systemLanguage.ToString().Equals("Spanish")) {
			nowLanguage = LANG_ES;
		} else if (Application.systemLanguage.ToString().StartsWith("Chinese")) {
			nowLanguage = LANG_ZH;
		} else {
			nowLanguage = LANG_EN;
		}
	}

	public static string getString(int no)
	{
		if(lang_strings == null)
		{
			// Reading nowLanguage here is what actually loads the tables; the log only reports it.
			Debug.Log("[LanguageManager] Load :"+LANG_NAMES[nowLanguage]);
		}
		string ret = string.Empty;
		try{
			// Takes the second ':'-separated field of entry no. A missing entry or colon throws
			// and falls back to the Japanese entry wrapped in angle brackets, e.g. <text>.
			ret = ((string)lang_strings[no]).Split(new string[]{":"}, System.StringSplitOptions.None)[1];
		} catch {
			ret = "<" + ((string)lang_strings_ja[no]).Split(new string[]{":"}, System.StringSplitOptions.None)[1] + ">";
		}
		return ret;
	}

	/// <summary>
	/// 文字列を現在の言語に置き換える(完全一致)
	/// </summary>
	/// <returns>The replace.</returns>
	/// <param name="ja">検索する文字列(日本語)</param>
	public static string languageReplace(string ja)
	{
		if(lang_strings_ja == null || lang_strings == null)
		{
			Debug.Log("[LanguageManager] Load :"+LANG_NAMES[nowLanguage]);
		}
		// Japanese input is already in the current language, so it is returned unchanged.
		if(nowLanguage == LANG_JA)
		{
			return ja;
		}
		// Linear search for the first Japanese entry whose text equals ja exactly. The same index
		// in the current table is returned; ja is bracketed if that entry can't be read, and
		// returned as is when nothing matches.
		for(int i=0; i<lang_strings_ja.Count; i++)
		{
			if(((string)lang_strings_ja[i]).Split(new string[]{":"}, System.StringSplitOptions.None)[1].Equals(ja))
			{
				try{
					return ((string)lang_strings[i]).Split(new string[]{":"}, System.StringSplitOptions.None)[1];
				} catch {
					return "<"+ja+">";
				}
			}
		}
		return ja;
	}

	/// <summary>
	/// Checks every language file so that each entry's number before ':' equals its position, which
	/// getString relies on; logs each mismatch and reports success only when there are none.
	/// </summary>
	private static void LanguageCheck() {
		Debug.Log("[LanguageManager] Language Check Start.");
		bool err = false;
		LANG_NAMES.ToListX<string>().ForEach((s) => {
			ScreenUtil.devideDatas(((TextAsset)Instantiate(Resources.Load("string_" + s))).text, "+").ToListX<string>().ForEach((word, index) => {
				if (word.Split(":")[0] != index.ToString()) {
					Debug.LogError("[LanguageManager] Language["+s+"] has error! index:"+index+" word:"+word);
					err = true;
				}
			});
		});
		if (!err) {
			Debug.Log("[LanguageManager] Language has no error.");
		}
	}

}
