/*
 * Four kinds of guild hall edit; TogglePath is 0 and the default.
 */
namespace ThePit.Logic.Client
{
	public enum GuildHallEdit
	{
		TogglePath,
		SwapRoom,
		DestroyRoom,
		BuildRoom
	}
}
