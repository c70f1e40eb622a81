/// <summary>
/// Indices of the string tables (string_&lt;lang&gt;) read through LanguageManager.getString.
/// </summary>
public enum TextSheet {
	TEXT_ID_BLADE_1 = 130,
	TEXT_ID_BLADE_2 = 131,
	TEXT_ID_BLADE_3 = 132,
	TEXT_ID_BLADE_4 = 133,
	TEXT_ID_BLADE_5 = 134,
	TEXT_ID_BLADE_6 = 135,
	TEXT_ID_BLADE_7 = 136,
}
