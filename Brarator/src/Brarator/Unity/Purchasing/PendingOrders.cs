using System.Collections.Generic;

namespace Brarator.Unity.Purchasing
{
    /// <summary>
    /// The orders not yet posted to the payment service, kept on file by PendingOrderFileHelper.
    /// </summary>
    public class PendingOrders
    {
        public List<PendingOrderDetail> Orders = new List<PendingOrderDetail>();
    }

    /// <summary>
    /// An order as read from the store's receipt.
    /// </summary>
    public class PendingOrderDetail
    {
        public string Store;
        public string TransactionId;
        public string Payload;
    }
}
