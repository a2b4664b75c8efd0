namespace Brarator.Unity.Purchasing
{
    /// <summary>
    /// Asks for the in-app purchase window (the buy-silvers buttons publish it).
    /// </summary>
    public class ShowIapWindowEventArgs : SbUnityEventArgs
    {
    }
}
