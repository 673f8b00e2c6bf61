/*
 * Shows a full-screen weekly subscription offer with one price label. The label is filled from IAP
 * product data, either at Start when IAPHelper already returns a list or later through
 * RequestComplete. Purchase always requests the weekly product with this popup as listener. The
 * popup closes when the purchase completes or fails.
 */
using System.Collections.Generic;
using UnityEngine;

public class Popup_Subscription_Full : AlphaPopupBase,IIAPHelperListener
{
	[SerializeField] private UILabel priceLabelWeek;

	private UISprite bgSprite;

	private UISprite SelfBGSprite
	{
		get
		{
			if(null == bgSprite)
			{
				bgSprite = FindInChild("Sprite (BG)").GetComponent<UISprite>();
			}
			return bgSprite;
		}
	}

	void Awake()
	{
		base.Awake();
		// Stretches the background to the window size, truncating fractions.
		SelfBGSprite.width = (int)Utility.WindowSize.x;
		SelfBGSprite.height = (int)Utility.WindowSize.y;
	}

	void Start ()
	{
		// 가격정보 갱신
		List<IAPData> dataList = IAPHelper.Instance.GetIAPDataList(this);
		if(null != dataList)
		{
			UpdatePriceUI(dataList);
		}
	}

	private void OnClick_Close()
	{
		MoveOut();
	}

	/// <summary>
	/// Only the weekly sku updates the label; all other items are ignored.
	/// </summary>
	private void UpdatePriceUI(List<IAPData> iapDataList)
	{
		foreach (var item in iapDataList)
		{
			if(item.sku == "invaders2048.subscription.week")
			{
				priceLabelWeek.text = Localization.Get("subscription_product_week_desc_02", true).Replace("{price}", item.price);
			}
		}
	}

	private void OnClick_Purchase()
	{
		string sku = "invaders2048.subscription.week";
		IAPHelper.Instance.Purchase(sku, this);
	}

	private void OnClick_RestorePurchase()
	{
		IAPHelper.Instance.RestorePurchase();
	}

	public void RequestComplete(List<IAPData> _itemList)
	{
		Debug.Log("RequestComplete");
		UpdatePriceUI(_itemList);
	}

	public void RequestFailed()
	{
		Debug.Log("RequestFailed");
	}

	public void PurchaseComplete(string _sku)
	{
		Debug.Log("PurchaseComplete:" + _sku);
		OnClick_Close();
	}

	/// <summary>
	/// Unlike a failed request, a failed purchase also closes the popup.
	/// </summary>
	public void PurchaseFailed(string _sku)
	{
		Debug.Log("PurchaseFailed:" + _sku);
		OnClick_Close();
	}
}
