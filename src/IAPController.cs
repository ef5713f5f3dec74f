/*
 * Wraps Unity Purchasing for a fixed set of ten consumable products, reached through a lazily
 * created singleton. Init builds the product catalogue and the receipt validator, then starts
 * asynchronous store setup. The store answers with OnInitialized or OnInitializeFailed, and Ready
 * reports which one happened. InitiatePurchase shows a blocking overlay, sets the in-progress flag
 * and asks the store to buy by catalogue index. ProcessPurchase or OnPurchaseFailed later clears
 * the flag and hides the overlay, and on validated platforms each receipt's product ID is mapped
 * to an item number passed to onPurchaseComplete.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class IAPController : MonoBehaviour, IStoreListener
{
	private static IAPController instance;
	/// <summary>
	/// Receives the item number 0 to 9 derived from a validated receipt's product ID, or -1 for an
	/// ID outside the mapping; it is not invoked for purchases on platforms outside the validated
	/// set.
	/// </summary>
	public System.Action<int> onPurchaseComplete;
	private IStoreController m_Controller;                          // The Unity Purchasing system.
	private IAppleExtensions m_AppleExtensions;                    // The Apple store-specific Purchasing subsystem.
	// Flags
	private bool m_PurchaseInProgress;                                                      
	private Selectable m_InteractableSelectable;
	/// <summary>
	/// Overlay shown while a purchase is pending; it must be assigned, since ShowBlock and
	/// HideBlock use it without a null check.
	/// </summary>
	public GameObject block;
	private CrossPlatformValidator validator;
	/// <summary>
	/// Optional on-screen log; when null, messages go only to the Unity console.
	/// </summary>
	public Text log;
	/// <summary>
	/// Holds the catalogue index requested by InitiatePurchase until ProcessPurchase overwrites it
	/// with the index mapped from the receipt.
	/// </summary>
	private int purchasedItem = -1;
	/// <summary>
	/// Guards Init so the catalogue is built and UnityPurchasing.Initialize is called once per
	/// component, even though both Awake and Instance call Init.
	/// </summary>
	private bool inited = false;
	private static Dictionary<string, int> ek;

	/// <summary>
	/// Becomes true only in OnInitialized; InitiatePurchase and GetPrice need m_Controller, which
	/// is set at the same moment, so they should wait for Ready.
	/// </summary>
	private bool ready = false;

	/// <summary>
	/// AddComponent runs Awake at once, which finds instance still null, adopts the new component
	/// and calls Init; the following instance.Init() then only logs and returns because inited is
	/// already true.
	/// </summary>
	public static IAPController Instance()
	{
		if (instance == null)
		{
			var IAPControllerObj = new GameObject("IAPController");
			instance = IAPControllerObj.AddComponent<IAPController>();
			instance.Init();
		}
		return instance;
	}

	public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
	{
		m_Controller = controller;
		m_AppleExtensions = extensions.GetExtension<IAppleExtensions> ();
		// Deferred purchases are only logged by OnDeferred; m_PurchaseInProgress stays set until
		// ProcessPurchase or OnPurchaseFailed runs.
		m_AppleExtensions.RegisterPurchaseDeferredListener (OnDeferred);
		Log ("Available items:");
		foreach (var item in controller.products.all) {
			if (item.availableToPurchase) {
				Log(string.Join(" - ",
					new[] {
						item.metadata.localizedTitle,
						item.metadata.localizedDescription,
						item.metadata.isoCurrencyCode,
						item.metadata.localizedPrice.ToString(),
						item.metadata.localizedPriceString
					}));
			}
		}
		ready = true;
	}
	
	void Log(string s)
	{
		Debug.Log (s);
		if (log == null)
			return;
		log.text += s + "\n";
	}
	
	/// <summary>
	/// Unlike the string overload, a null object adds nothing to the on-screen log, though it still
	/// goes to the console.
	/// </summary>
	void Log(object s)
	{
		Debug.Log (s);
		if (log == null)
			return;
		if (s == null)
			return;
		log.text += s.ToString() + "\n";
	}
	
	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e)
	{
		Log ("Purchased item " + purchasedItem);
		Log ("Purchase OK: " + e.purchasedProduct.definition.id);
		m_PurchaseInProgress = false;
		
		// Receipts are validated only on these three runtimes; elsewhere, the editor included, the
		// purchase is completed and the overlay hidden without calling onPurchaseComplete.
		if (Application.platform == RuntimePlatform.OSXPlayer ||
		    Application.platform == RuntimePlatform.IPhonePlayer ||
		    Application.platform == RuntimePlatform.Android)
		{
				try {
						// Local validation is available for GooglePlay and Apple stores
						IPurchaseReceipt[] result = validator.Validate(e.purchasedProduct.receipt);
						Log ("Receipt is valid. Contents:");
						foreach (IPurchaseReceipt productReceipt in result)
						{
							Log (productReceipt.productID);
							Log (productReceipt.purchaseDate);
							Log (productReceipt.transactionID);

							Log("Calling onPurchaseComplete");
							
							// Example: a receipt for "800coins" maps to 3 and "infinitlifes" to 9;
							// the callback fires once for each receipt entry that Validate
							// returns.
							purchasedItem = -1;
							switch(productReceipt.productID)
							{
							case "100coins": purchasedItem = 0; break;
							case "200coins": purchasedItem = 1; break;
							case "300coins": purchasedItem = 2; break;
							case "800coins": purchasedItem = 3; break;
							case "1000coins": purchasedItem = 4; break;
							case "1200coins": purchasedItem = 5; break;
							case "4000coins": purchasedItem = 6; break;
							case "4500coins": purchasedItem = 7; break;
							case "5000coins": purchasedItem = 8; break;
							case "infinitlifes": purchasedItem = 9; break;
							}
							if (onPurchaseComplete != null)
							{
								onPurchaseComplete(purchasedItem);
							}
						}
				} catch (Exception ex) {
						// A receipt that fails validation is still reported as Complete, so the
						// store treats the transaction as finished while no content is granted.
						Log("Invalid receipt, not unlocking content " + ex);
						HideBlock();
						return PurchaseProcessingResult.Complete;
				}
		}
		
		HideBlock();
		return PurchaseProcessingResult.Complete;
	}
	
	// 
	// Failure handling method.
	// 
	public void OnPurchaseFailed (Product item, PurchaseFailureReason r)
	{
		Log ("Purchase failed: " + item.definition.id);
		Log (r);

		m_PurchaseInProgress = false;
		HideBlock();
	}

	
	// 
	// Initialization failure handling method.
	// 
	public void OnInitializeFailed (InitializationFailureReason error)
	{
		Log ("Billing failed to initialize!");
		// Failures are only logged; ready stays false, so Ready keeps reporting false and no store
		// calls become usable.
		switch (error)
		{
		case InitializationFailureReason.AppNotKnown:
			Log("Is your App correctly uploaded on the relevant publisher console?");
			break;
		case InitializationFailureReason.PurchasingUnavailable:
			// Ask the user if billing is disabled in device settings.
			Log ("Billing disabled!");
			break;
		case InitializationFailureReason.NoProductsAvailable:
			// Developer configuration error; check product metadata.
			Log ("No products available for purchase!");
			break;
		}
	}
	
	public void Awake()
	{
		// A second IAPController component destroys itself before Init, so only one store listener
		// is registered.
		if (instance == null)
			instance = this;
		else if (instance != this)
		{
			Destroy(this);
			return;
		}
		if (!inited)
			Init();
	}

	public void Init()
	{
		Log ("Initialize purchasing " + inited);
		if (inited)
			return;
		var module = StandardPurchasingModule.Instance();
		var builder = ConfigurationBuilder.Instance(module);
		
		var GooglePlayConfiguration = builder.Configure<IGooglePlayConfiguration> ();
		GooglePlayConfiguration.SetPublicKey ("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
		
		
		#region Adding Products
		builder.AddProduct ("100coins", UnityEngine.Purchasing.ProductType.Consumable, new IDs{{"100coins.mac", "MacAppStore"},});
		builder.AddProduct ("200coins", UnityEngine.Purchasing.ProductType.Consumable, new IDs{{"200coins.mac", "MacAppStore"},});
		builder.AddProduct ("300coins", UnityEngine.Purchasing.ProductType.Consumable, new IDs{{"300coins.mac", "MacAppStore"},});
		builder.AddProduct ("800coins", UnityEngine.Purchasing.ProductType.Consumable, new IDs{{"800coins.mac", "MacAppStore"},});
		builder.AddProduct ("1000coins", UnityEngine.Purchasing.ProductType.Consumable, new IDs{{"1000coins.mac", "MacAppStore"},});
		builder.AddProduct ("1200coins", UnityEngine.Purchasing.ProductType.Consumable, new IDs{{"1200coins.mac", "MacAppStore"},});
		builder.AddProduct ("4000coins", UnityEngine.Purchasing.ProductType.Consumable, new IDs{{"4000coins.mac", "MacAppStore"},});
		builder.AddProduct ("4500coins", UnityEngine.Purchasing.ProductType.Consumable, new IDs{{"4500coins.mac", "MacAppStore"},});
		builder.AddProduct ("5000coins", UnityEngine.Purchasing.ProductType.Consumable, new IDs{{"5000coins.mac", "MacAppStore"},});
		builder.AddProduct ("infinitlifes", UnityEngine.Purchasing.ProductType.Consumable, new IDs{{"infinitlifes.mac", "MacAppStore"},});

		#endregion
		
		validator = new CrossPlatformValidator (GooglePlayTangle.Data(), 
		                                        AppleTangle.Data(),                                                                                                           Application.identifier);
		
		// Initialization is asynchronous; the store later calls OnInitialized or
		// OnInitializeFailed on this listener.
		UnityPurchasing.Initialize (this, builder);
		inited = true;

	}

	void OnTransactionsRestored (bool success)
	{
		Log ("Transactions restored.");
	}
	
	// 
	// Apple-specific
	// 
	void OnDeferred (Product item)
	{
		Log ("Purchase deferred: " + item.definition.id);
	}
	
	public void CheckBuyedProducts()
	{
		if (m_Controller == null)
			return;
		for (int i = 0; i < m_Controller.products.all.Length; i++) 
		{
		}
	}

	public void InitiatePurchase(int i)
	{
		Log ("Initiate purchase " + i + " " + m_PurchaseInProgress);
		if (m_PurchaseInProgress)
			return;
		// The index selects from the store's product list and is range-checked against its length;
		// out-of-range requests, and any request while one is pending, do nothing.
		if (i < 0 || i >= m_Controller.products.all.Length)
			return;
		ShowBlock ();
		purchasedItem = i;
		m_PurchaseInProgress = true;
		m_Controller.InitiatePurchase(m_Controller.products.all[i]);
	}
	
	void HideBlock()
	{
		// Cancelling the pending timed call stops the five-second timeout from firing again after
		// an explicit hide.
		CancelInvoke("HideBlock");
		block.SetActive(false);
	}
	
	void ShowBlock()
	{
		block.SetActive(true);
		// Hides the overlay after five seconds even if no store callback arrives; the call is made
		// by method name, so renaming HideBlock breaks it, and this timeout does not clear
		// m_PurchaseInProgress.
		Invoke("HideBlock",5);
	}

	public bool Ready() {
		return ready;
	}

	public string GetPrice(int i)
	{
		// Out-of-range indices give an empty string instead of a price.
		if (i < 0 || i >= m_Controller.products.all.Length)
				return string.Empty;

		Product item = m_Controller.products.all [i];
		return item.metadata.localizedPriceString;
	}

	public void ClearConsole () {
		if (log != null)
			log.text = string.Empty;
	}

}
