/// <summary>
/// Base class for implement Android Store and iOS Store purchases.
/// </summary>
public class IAPPurchase
{
	/// <summary>
	/// Market provided Order Identifier.
	/// </summary>
	public string orderId { get; set; }

	/// <summary>
	/// Item Identifier.
	/// </summary>
	public string productId { get; set; }

	/// <summary>
	/// Developer Payload (What you made here in the Start Payment handler, you will receive in Complete Payment handler).
	/// </summary>
	public string developerPayload { get; set; }

	/// <summary>
	/// This is a token that you can use to consume this purchase using the Consume() function.
	/// </summary>
	public string purchaseToken { get; set; }

	/// <summary>
	/// Error message from the Store.
	/// </summary>
	public string error { get; set; }

	/// <summary>
	/// Constructor.
	/// </summary>
	public IAPPurchase()
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="purchase">Google's IPurchase item.</param>
	public IAPPurchase( GooglePurchase purchase )
	{
		// Copies the four fields whose names match from the Google purchase, so error stays null;
		// the parameterless constructor leaves all five null.
		this.productId = purchase.productId;
		this.orderId = purchase.orderId;
		this.purchaseToken = purchase.purchaseToken;
		this.developerPayload = purchase.developerPayload;
	}

}
