/*
 * Public ad-request and in-app purchase contracts: a gender enum, processor interfaces that
 * receive purchase objects or completed results, and the resolution codes a custom purchase
 * records.
 */
namespace GoogleMobileAds.Api
{
	public enum Gender
	{
		Unknown = 0,
		Male = 1,
		Female = 2,
	}

	public interface ICustomInAppPurchase
	{
		string ProductId { get; }

		/// <summary>
		/// The caller passes one of the PurchaseResolutionType values declared below to report how
		/// the purchase ended.
		/// </summary>
		void RecordResolution(PurchaseResolutionType resolution);
	}

	public interface ICustomInAppPurchaseProcessor
	{
		void ProcessInAppPurchase(ICustomInAppPurchase purchase);
	}

	public interface IDefaultInAppPurchaseProcessor
	{
		void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);

		bool IsValidPurchase(string sku);

		string AndroidPublicKey { get; }
	}

	public interface IInAppPurchaseResult
	{
		string ProductId { get; }

		void FinishPurchase();
	}

	public enum NativeAdType
	{
		CustomTemplate = 0,
	}

	public enum PurchaseResolutionType
	{
		Failure = 0,
		Success = 1,
		Cancelled = 2,
		InvalidProduct = 3,
	}
}
