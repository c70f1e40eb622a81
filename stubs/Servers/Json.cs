// Writes the stand-in's answers as compact JSON with the fields' own names, as the game's parsers (LitJson, KSParser) read them.
using System;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;

public class Json
{
	static JsonSerializerOptions options = new JsonSerializerOptions {
		IncludeFields = true,
		Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
	};

	// The encoder still escapes some characters (the ideographic space among them) as \uXXXX, which KSParser doesn't read:
	// all but the control characters are written as themselves.
	public static string Write(object value)
	{
		string json = JsonSerializer.Serialize(value, value.GetType(), options);
		return Regex.Replace(json, @"\\\\|\\u([0-9A-F]{4})", m => {
			int code = m.Groups[1].Success ? Convert.ToInt32(m.Groups[1].Value, 16) : 0;
			return code >= 0x20 ? ((char)code).ToString() : m.Value;
		});
	}
}
