/*
 * Shows a subscription offer with year, week and month choices, highlights the chosen one and
 * fills price labels from IAP product data. Start selects week and asks IAPHelper for the product
 * list, passing this popup as the listener. A non-null list fills the prices at once, and
 * RequestComplete fills them whenever a list arrives. Purchase sends the chosen product id to
 * IAPHelper. A completed purchase closes the popup and sends a subscription-state notification.
 */
using System.Collections.Generic;
using UnityEngine;

public class Popup_Subscription : AlphaPopupBase,IIAPHelperListener
{
	[SerializeField] private UISprite optionButtonYear;
	[SerializeField] private UISprite optionButtonWeek;
	[SerializeField] private UISprite optionButtonMonth;

	[SerializeField] private UILabel priceLabelYear;
	[SerializeField] private UILabel priceLabelWeek;
	[SerializeField] private UILabel priceLabelMonth;
	
	private UISprite bgSprite;

	/// <summary>
	/// Looks up the child named "Sprite (BG)" on first access and caches the UISprite for later
	/// calls.
	/// </summary>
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

	/// <summary>
	/// Week is the default here and again in Start.
	/// </summary>
	private ESubcriptionOption selectedOption = ESubcriptionOption.WEEK;

	public enum ESubcriptionOption
	{
		YEAR,
		WEEK,
		MONTH,
	}

	void Awake()
	{
		base.Awake();
		// Stretches the background to the window size; the int cast truncates fractions, so 720.6
		// wide becomes 720.
		SelfBGSprite.width = (int)Utility.WindowSize.x;
		SelfBGSprite.height = (int)Utility.WindowSize.y;
	}

	void Start ()
	{
		selectedOption = ESubcriptionOption.WEEK;
		
		UpdateOptionUI(selectedOption);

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

	private void OnClick_Option_Year()
	{
		selectedOption = ESubcriptionOption.YEAR;
		UpdateOptionUI(selectedOption);
	}

	private void OnClick_Option_Week()
	{
		selectedOption = ESubcriptionOption.WEEK;
		UpdateOptionUI(selectedOption);
	}

	private void OnClick_Option_Month()
	{
		selectedOption = ESubcriptionOption.MONTH;
		UpdateOptionUI(selectedOption);
	}

	/// <summary>
	/// All three boxes are reset to box_01 first, so afterwards only the chosen option shows
	/// box_02.
	/// </summary>
	private void UpdateOptionUI(ESubcriptionOption option)
	{
		optionButtonYear.spriteName = "box_01";
		optionButtonWeek.spriteName = "box_01";
		optionButtonMonth.spriteName = "box_01";

		if(option == ESubcriptionOption.YEAR)
		{
			optionButtonYear.spriteName = "box_02";
		}
		else if(option == ESubcriptionOption.WEEK)
		{
			optionButtonWeek.spriteName = "box_02";
		}
		else if(option == ESubcriptionOption.MONTH)
		{
			optionButtonMonth.spriteName = "box_02";
		}
	}

	/// <summary>
	/// Each item's sku is compared exactly. Items with any other sku are skipped, and labels with
	/// no matching item keep their current text. The localized string's {price} token is replaced
	/// by the item's price string.
	/// </summary>
	private void UpdatePriceUI(List<IAPData> iapDataList)
	{
		foreach (var item in iapDataList)
		{
			if(item.sku == "nvaders2048.subscription.year")
			{
				priceLabelYear.text = Localization.Get("subscription_product_year_desc_01", true).Replace("{price}", item.price);
			}
			else if(item.sku == "invaders2048.subscription.week")
			{
				priceLabelWeek.text = Localization.Get("subscription_product_week_desc_02", true).Replace("{price}", item.price);
			}
			else if(item.sku == "invaders2048.subscription.month")
			{
				priceLabelMonth.text = Localization.Get("subscription_product_month_desc_01", true).Replace("{price}", item.price);
			}
		}
	}

	/// <summary>
	/// Maps the selected option to its product id and hands it to IAPHelper, with this popup as the
	/// listener for the result callbacks.
	/// </summary>
	private void OnClick_Purchase()
	{
		string sku = string.Empty;
		
		if(selectedOption == ESubcriptionOption.WEEK)
		{
			sku = "invaders2048.subscription.week";
		}
		else if(selectedOption == ESubcriptionOption.MONTH)
		{
			sku = "invaders2048.subscription.month";
		}
		else if(selectedOption == ESubcriptionOption.YEAR)
		{
			sku = "nvaders2048.subscription.year";
		}
		else
		{
			return;
		}

		IAPHelper.Instance.Purchase(sku, this);
	}

	private void OnClick_RestorePurchase()
	{
		IAPHelper.Instance.RestorePurchase();
	}

	/// <summary>
	/// Listener callback that refreshes the prices from the delivered list.
	/// </summary>
	public void RequestComplete(List<IAPData> _itemList)
	{
		Debug.Log("RequestComplete");
		UpdatePriceUI(_itemList);
	}

	/// <summary>
	/// A failed request is only logged; the popup stays open, as it also does on PurchaseFailed.
	/// </summary>
	public void RequestFailed()
	{
		Debug.Log("RequestFailed");
	}

	public void PurchaseComplete(string _sku)
	{
		Debug.Log("PurchaseComplete:" + _sku);
		MoveOut();

		// Tells Update_Subscription_State observers right after the close has started.
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Update_Subscription_State);
	}

	public void PurchaseFailed(string _sku)
	{
		Debug.Log("PurchaseFailed:" + _sku);
	}
}
