// Stand-in for the game's picture host (images.example): serves the pictures it holds by path, as the title's news
// panel fetches its notice picture. It starts with a blank placeholder at the path the code names.
using System;
using System.Collections.Generic;

public class ImagesApi
{
	// A 1x1 blank PNG.
	public static readonly byte[] BLANK = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/x8AAwMCAO+ip1sAAAAASUVORK5CYII=");

	// Path -> the picture's bytes.
	public Dictionary<string, byte[]> pictures = new Dictionary<string, byte[]> { { "/yokoku.jpg", BLANK } };

	public string Handle(Call call)
	{
		byte[] picture;
		if (call.method != "GET" || !pictures.TryGetValue(call.path, out picture)) {
			return call.refuse(404, "no such picture");
		}
		call.file = picture;
		return null;
	}
}
