// Writes the stand-in's answers as compact JSON with the fields' own names, as the game's parsers (LitJson, KSParser) read them.
using System.Text.Encodings.Web;
using System.Text.Json;

public class Json
{
	static JsonSerializerOptions options = new JsonSerializerOptions {
		IncludeFields = true,
		Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
	};

	public static string Write(object value)
	{
		return JsonSerializer.Serialize(value, value.GetType(), options);
	}
}
