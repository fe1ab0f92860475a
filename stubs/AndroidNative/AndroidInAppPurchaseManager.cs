// Stand-in for the Android plug-in's in-app billing: AndroidInAppPurchaseManager with its Client, AndroidInventory, BillingResult and the product/purchase templates.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AndroidInAppPurchaseManager
{
	public static event Action<BillingResult> ActionBillingSetupFinished = delegate { };
	public static event Action<BillingResult> ActionProductPurchased = delegate { };
	public static event Action<BillingResult> ActionProductConsumed = delegate { };

	public static readonly AN_InAppClient Client = new AN_InAppClient();

	static readonly List<string> paid = new List<string>();

	/// <summary>Test hook: the next purchase of this SKU is paid (all others are cancelled by the player).</summary>
	public static void SetPaidForTest(string sku)
	{
		paid.Add(sku);
	}

	public class AN_InAppClient
	{
		public readonly AndroidInventory Inventory = new AndroidInventory();

		public void Connect()
		{
			// Setup always reports OK here, on the next frame, whereas the real Google Play
			// billing setup can fail.
			AndroidNativeRunner.Later(() => ActionBillingSetupFinished(new BillingResult(BillingResult.OK, "Setup successful.", null)));
		}

		public void Purchase(string SKU)
		{
			BillingResult result;
			// Unlike Google Play, no payment screen appears and nothing is charged. Remove uses up
			// one queued entry per purchase, so two SetPaidForTest calls for a SKU pay for two
			// purchases.
			if (paid.Remove(SKU))
			{
				GooglePurchaseTemplate purchase = new GooglePurchaseTemplate();
				purchase.SKU = SKU;
				Inventory.Purchases.Add(purchase);
				result = new BillingResult(BillingResult.OK, "Purchase successful.", purchase);
			}
			else
				result = new BillingResult(BillingResult.USER_CANCELED, "User canceled.", null);
			Debug.Log("Billing: purchase " + SKU + " - " + result.Message);
			AndroidNativeRunner.Later(() => ActionProductPurchased(result));
		}

		public void Consume(string SKU)
		{
			GooglePurchaseTemplate purchase = Inventory.Purchases.Find(p => p.SKU == SKU);
			BillingResult result;
			if (purchase != null)
			{
				Inventory.Purchases.Remove(purchase);
				result = new BillingResult(BillingResult.OK, "Consume successful.", purchase);
			}
			else
				result = new BillingResult(BillingResult.ITEM_NOT_OWNED, "Item not owned.", null);
			AndroidNativeRunner.Later(() => ActionProductConsumed(result));
		}
	}
}

public class AndroidInventory
{
	public readonly List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
	public readonly List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();
}

public class BillingResult
{
	public const int OK = 0;
	public const int USER_CANCELED = 1;
	public const int ITEM_NOT_OWNED = 8;

	public readonly int Response;
	public readonly string Message;
	public readonly GooglePurchaseTemplate Purchase;

	public BillingResult(int response, string message, GooglePurchaseTemplate purchase)
	{
		Response = response;
		Message = message;
		Purchase = purchase;
	}

	public bool IsSuccess
	{
		get { return Response == OK; }
	}
}

public class GooglePurchaseTemplate
{
	public string SKU;
}

public class GoogleProductTemplate
{
	public string Title;
}
