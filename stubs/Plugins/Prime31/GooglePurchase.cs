// Stand-in for Prime31's GooglePurchase (Google IAB plug-in): a purchase the billing service reports.
public class GooglePurchase
{
	public string productId;

	public GooglePurchase (string productId)
	{
		this.productId = productId;
	}
}
