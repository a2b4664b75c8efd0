/*
 * Exposes an integer id that marks an object's latest change.
 */
namespace NUtility.Shared
{
    public interface ISbMutable
    {
        int LastChangedId { get; }
    }
}
