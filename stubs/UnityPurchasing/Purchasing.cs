// Stand-in for Unity IAP (UnityEngine.Purchasing): billing, so the store is never available here and
// initialisation fails; only a caller's own ProcessPurchase(new PurchaseEventArgs(...)) grants. See README.md.
namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }
	public enum InitializationFailureReason { PurchasingUnavailable }
	public enum PurchaseFailureReason { }
	public enum PurchaseProcessingResult { Complete }

	public interface IExtensionProvider { }

	// Only a store gives these out, and none is available here.
	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public abstract class ProductCollection
	{
		public abstract Product WithID(string id);
	}

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
	}

	public class ProductDefinition
	{
		public ProductDefinition(string id, ProductType type) { this.id = id; }
		public string id { get; }
	}

	public class ProductMetadata
	{
		public ProductMetadata(string localizedPriceString) { this.localizedPriceString = localizedPriceString; }
		public string localizedPriceString { get; }
	}

	public class Product
	{
		public Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase)
		{
			this.definition = definition;
			this.metadata = metadata;
			this.availableToPurchase = availableToPurchase;
		}

		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; }
		public bool availableToPurchase { get; }
	}

	public class PurchaseEventArgs
	{
		public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
		public Product purchasedProduct { get; }
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	// The products are never asked of a store here, so they are not kept.
	public class ConfigurationBuilder
	{
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
		public ConfigurationBuilder AddProduct(string id, ProductType type) => this;
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) =>
			listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
	}
}
