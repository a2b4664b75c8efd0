namespace Brarator.Unity.Steam
{
    /// <summary>
    /// Settings of the Steam store, registered by <see cref="SbSteamStoreModule" /> and set by
    /// SteamIapStoreListener.Configure.
    /// </summary>
    public interface ISteamStoreConfiguration
    {
        ISteamStoreConfiguration SetSbSteamServiceBaseUrl(string url);
        ISteamStoreConfiguration SetSteamAppId(uint appId);
        ISteamStoreConfiguration SetSteamUserId(string userId);
        ISteamStoreConfiguration SetSteamAppLanguageCode(string language);
    }
}
