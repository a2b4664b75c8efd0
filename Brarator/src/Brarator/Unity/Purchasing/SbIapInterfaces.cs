namespace Brarator.Unity.Purchasing
{
    /// <summary>
    /// The products on sale and where the Steam service is.
    /// </summary>
    public interface ISbIapData
    {
        string sbSteamServiceUrl { get; }
        bool TryGetProductName(string productId, out string productName);
    }

    /// <summary>
    /// Keeps paid orders until the payment service has them; false when the order was not kept.
    /// </summary>
    public interface ISbIapUtil
    {
        bool AddPendingOrder(PendingOrderDetail orderDetail);
    }

    /// <summary>
    /// The game account a purchase is for.
    /// </summary>
    public interface ISbAccountNameProvider
    {
        string AccountName { get; }
    }
}
