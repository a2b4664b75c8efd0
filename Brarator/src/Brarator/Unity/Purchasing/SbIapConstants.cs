namespace Brarator.Unity.Purchasing
{
    public static class SbIapConstants
    {
        /// <summary>
        /// Tells the player how a purchase went, through the PopupPanel.
        /// </summary>
        public static void ShowPurchasingPopup(PurchasingPopupType type, string message)
        {
            MessageManager.Publish(new PurchasingPopupEventArgs(type, message));
        }
    }

    public enum PurchasingPopupType
    {
        Cancelled,
        Error,
        Failed,
        Info,
        Success
    }

    /// <summary>
    /// The outcome of a purchase; PopupManager queues it on the PopupPanel.
    /// </summary>
    public class PurchasingPopupEventArgs : SbUnityEventArgs
    {
        public readonly PurchasingPopupType MessageType;
        public readonly string Message;

        public PurchasingPopupEventArgs(PurchasingPopupType messageType, string message)
        {
            MessageType = messageType;
            Message = message;
        }
    }
}
