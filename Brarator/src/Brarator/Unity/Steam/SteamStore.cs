/*
 * Holds the store name as a constant; it matches the name under which the Steam module registers
 * its store.
 */
namespace Brarator.Unity.Steam
{
    public class SteamStore
    {
        public const string Name = "Steam";
    }
}
