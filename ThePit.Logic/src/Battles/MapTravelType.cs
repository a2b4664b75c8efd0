/*
 * Four travel kinds for a map; Normal comes first, so it is the default value.
 */
namespace ThePit.Logic.Battles
{
	public enum MapTravelType
	{
		Normal,

		Road,

		Water,

		Dense,
	}
}
