/*
 * Runs Unity IAP for one non-consumable and four consumable products. Start registers them under
 * their ShopItems names and starts initialization. OnInitialized stores the controller and swaps
 * the built-in price strings for localized store prices. BuyProduct starts a purchase only after
 * initialization and only for a product that is available. ProcessPurchase turns the store ID back
 * into a ShopItems value, notifies OnItemPurchased and reports the purchase as Complete.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace RENVEVIA
{
	public class IAPManager : MonoBehaviour, IStoreListener
	{
		private IStoreController controller;
		private IExtensionProvider extensions;
		private bool initialized;
		public Action<ShopItems> OnItemPurchased;
		/// <summary>
		/// GetPrice returns these built-in strings until OnInitialized replaces them; if
		/// initialization fails, they stay.
		/// </summary>
		string visionSmallPrice  = "$1.49";
		string visionNormalPrice = "$3.49";
		string visionBigPrice    = "$5.49";
		string visionUnlimitedPrice = "$9.49";
		string noAdsPrice = "$3.49";

		private void Start()
		{
			ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			// Product IDs are the enum member names, such as "vision_small", and ProcessPurchase
			// parses them back. Renaming a member changes its store ID.
			builder.AddProduct(ShopItems.no_ads.ToString(), ProductType.NonConsumable);
			builder.AddProduct(ShopItems.vision_small.ToString(), ProductType.Consumable);
			builder.AddProduct(ShopItems.vision_normal.ToString(), ProductType.Consumable);
			builder.AddProduct(ShopItems.vision_big.ToString(), ProductType.Consumable);
			builder.AddProduct(ShopItems.vision_unlimited.ToString(), ProductType.Consumable);
			UnityPurchasing.Initialize(this, builder);
		}

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{ 
			this.controller  = controller;
			this.extensions  = extensions;
			// Reads each registered product's metadata. initialized is set only after all five
			// prices are read, so BuyProduct waits for this to finish.
			visionSmallPrice = this.controller.products.WithID(ShopItems.vision_small.ToString()).metadata.localizedPriceString;
			visionNormalPrice = this.controller.products.WithID(ShopItems.vision_normal.ToString()).metadata.localizedPriceString;
			visionBigPrice = this.controller.products.WithID(ShopItems.vision_big.ToString()).metadata.localizedPriceString;
			visionUnlimitedPrice = this.controller.products.WithID(ShopItems.vision_unlimited.ToString()).metadata.localizedPriceString;
			noAdsPrice = this.controller.products.WithID(ShopItems.no_ads.ToString()).metadata.localizedPriceString;

			initialized = true;
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			Debug.Log("#### IAPManager.OnInitializeFailed: " + error);
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
		{
			Debug.Log(string.Format("#### IAPListener.OnPurchaseFailed(Product {0}, PurchaseFailureReason {1})", product, reason));
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			Debug.Log(string.Format("#### IAPManager.ProcessPurchase(PurchaseEventArgs {0} - {1})", e, e.purchasedProduct.definition.id));
			// Enum.Parse throws for an ID that is not a ShopItems name; the IDs registered in
			// Start all parse.
			ShopItems purchasedItem = (ShopItems)Enum.Parse(typeof(ShopItems), e.purchasedProduct.definition.id);
			if (OnItemPurchased == null)
			{
				// Complete tells Unity IAP the purchase is finished, whether or not a listener
				// received it.
				return PurchaseProcessingResult.Complete;
			}
			OnItemPurchased(purchasedItem);
			return PurchaseProcessingResult.Complete;
		}

		public void BuyProduct(ShopItems item)
		{
			string id = item.ToString();
			if (!initialized)
			{
				Debug.Log(string.Format("#### BuyProduct, id: {0} not initialized!", id));
				return;
			}

			Product product = controller.products.WithID(id);
			Debug.Log("#### BuyProduct, product " + product);

			// A missing or unavailable product is only logged; the caller gets no callback.
			if (product != null && product.availableToPurchase)
			{
				Debug.Log("#### BuyProduct id:  " + id);
				controller.InitiatePurchase(id);
			}
			else
			{
				Debug.Log("#### BuyProduct failed:  " + id);
			}
		}

		public string GetPrice(ShopItems item)
		{
			string price = null;
			// ShopItems.none and any unlisted value return null.
			switch(item)
			{
				case ShopItems.vision_small: price = visionSmallPrice; break;
				case ShopItems.vision_normal: price = visionNormalPrice; break;
				case ShopItems.vision_big: price = visionBigPrice; break;
				case ShopItems.vision_unlimited: price = visionUnlimitedPrice; break;
				case ShopItems.no_ads: price = noAdsPrice; break;
			}

			return price;
		}

		/// <summary>
		/// The store uses names, not numbers: none is 0, no_ads is 1, and the vision items are
		/// fixed at 11 to 14.
		/// </summary>
		public enum ShopItems
		{
			none,
			no_ads,
			vision_small = 11,
			vision_normal = 12,
			vision_big = 13,
			vision_unlimited = 14,
		}

		/// <summary>
		/// These wrappers take no arguments and call BuyProduct with a fixed item.
		/// </summary>
		public void BuyNoAds()
		{
			BuyProduct(ShopItems.no_ads);
		}

		public void BuyVisionSmall()
		{
			BuyProduct(ShopItems.vision_small);
		}

		public void BuyVisionNormal()
		{
			BuyProduct(ShopItems.vision_normal);
		}

		public void BuyVisionBig()
		{
			BuyProduct(ShopItems.vision_big);
		}
	}
}
