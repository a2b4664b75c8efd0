/*
 * Weather states for a map; NULL is 0 and is the default.
 */
namespace ThePit.Logic.Battles
{
	public enum MapWeather
	{
		/// <summary>Not initialized</summary>
		NULL,

		Normal,

		Wet,

		Cold,

		Battle
	}
}
