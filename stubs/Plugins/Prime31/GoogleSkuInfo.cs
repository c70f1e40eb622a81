// Stand-in for Prime31's GoogleSkuInfo (Google IAB plug-in): a product's title and price.
public class GoogleSkuInfo
{
	public string productId;
	public string title;
	public string price;
	public string priceCurrencyCode;
}
