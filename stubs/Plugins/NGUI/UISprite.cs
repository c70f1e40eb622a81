// Stand-in for NGUI's UISprite: keeps the name of the sprite it shows.
public class UISprite : UIWidget
{
	public string spriteName;
}
