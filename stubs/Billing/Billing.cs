// Stand-in for the app-store billing plug-in and its banner type. The store connects and lists its
// products, but answers every purchase unpaid; only a test's own call to RecordPurchase records one.
using System;
using System.Collections.Generic;

public class BillingPurchase {
	public string SKU;
}

public class BillingResult {
	public bool IsSuccess;
	public int Response;
	public string Message;
	public BillingPurchase Purchase;

	public BillingResult(bool isSuccess, string message, string sku) {
		IsSuccess = isSuccess;
		Response = isSuccess ? 0 : 1;
		Message = message;
		Purchase = new BillingPurchase { SKU = sku };
	}
}

public class BillingInventory {
	readonly HashSet<string> purchased = new HashSet<string>();

	public bool IsProductPurchased(string sku) {
		return purchased.Contains(sku);
	}

	public void RecordPurchase(string sku) {
		purchased.Add(sku);
	}
}

public class AndroidInAppPurchaseManager {
	public static AndroidInAppPurchaseManager Client = new AndroidInAppPurchaseManager();
	public static Action<BillingResult> ActionBillingSetupFinished;
	public static Action<BillingResult> ActionRetrieveProducsFinished;
	public static Action<BillingResult> ActionProductPurchased;

	public readonly BillingInventory Inventory = new BillingInventory();
	readonly List<string> products = new List<string>();

	public void AddProduct(string sku) {
		products.Add(sku);
	}

	public void LoadStore() {
		Raise(ActionBillingSetupFinished, new BillingResult(true, "Billing connected", null));
	}

	public void RetrieveProducDetails() {
		Raise(ActionRetrieveProducsFinished, new BillingResult(true, string.Join(",", products), null));
	}

	public void Purchase(string sku) {
		Raise(ActionProductPurchased, new BillingResult(false, "Not paid", sku));
	}

	static void Raise(Action<BillingResult> action, BillingResult result) {
		if (action != null) {
			action(result);
		}
	}
}

public class GoogleMobileAdBanner {
}
