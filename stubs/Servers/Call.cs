// One HTTP request as the stand-in's APIs see it, and the status of its answer.
using System.Collections.Generic;

public class Call
{
	public string method;
	public string host;
	public string path;
	public string query;
	public string body;
	public Dictionary<string, string> fields = new Dictionary<string, string>();
	public Dictionary<string, string> headers = new Dictionary<string, string>();
	public int status = 200;
	// A binary answer (a picture), sent instead of the text one.
	public byte[] file;

	public string field(string key)
	{
		string value;
		return fields.TryGetValue(key, out value) ? value : null;
	}

	public string header(string key)
	{
		string value;
		return headers.TryGetValue(key.ToLowerInvariant(), out value) ? value : null;
	}

	public string refuse(int code, string text)
	{
		status = code;
		return text;
	}
}
