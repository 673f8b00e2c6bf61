using System.Collections.Generic;

/// <summary>
/// What IAPHelper tells a purchase screen: the price list once the store started (or that it failed to start), and
/// the outcome of a purchase.
/// </summary>
public interface IIAPHelperListener
{
	void RequestComplete(List<IAPData> itemList);

	void RequestFailed();

	void PurchaseComplete(string sku);

	void PurchaseFailed(string sku);
}
