// Stand-in for Unity IAP (UnityEngine.Purchasing): billing, so the store is never available here and
// initialisation fails; only a caller's own ProcessPurchase(new PurchaseEventArgs(...)) grants. See README.md.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
	public enum PurchaseProcessingResult { Complete, Pending }

	public interface IExtensionProvider { }

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public class ProductDefinition
	{
		public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
		public string id { get; }
		public ProductType type { get; }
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
		public override string ToString() => definition.id;
	}

	public class ProductCollection
	{
		private readonly List<Product> all;
		public ProductCollection(IEnumerable<Product> products) { all = products.ToList(); }
		public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
	}

	public class PurchaseEventArgs
	{
		public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
		public Product purchasedProduct { get; }
	}

	public class StandardPurchasingModule
	{
		private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
		public static StandardPurchasingModule Instance() => instance;
	}

	public class ConfigurationBuilder
	{
		private ConfigurationBuilder() { }
		public List<ProductDefinition> products { get; } = new List<ProductDefinition>();
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
		}
	}
}
