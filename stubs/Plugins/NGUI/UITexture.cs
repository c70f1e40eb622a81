// Stand-in for NGUI's UITexture: a widget showing the texture set as mainTexture.
public class UITexture : UIWidget
{
}
