using System.Collections.Generic;

/// <summary>
/// What IAPHelper tells a purchase screen: the price list once the store started, and the outcome of a purchase.
/// </summary>
public interface IIAPHelperListener
{
	void RequestComplete(List<IAPData> itemList);

	void PurchaseComplete(string sku);

	void PurchaseFailed(string sku);
}
