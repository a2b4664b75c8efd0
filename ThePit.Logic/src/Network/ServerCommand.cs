/*
 * Adds an Execute step, in which each command applies its deserialized fields to the given
 * client's state.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;

namespace ThePit.Logic.Network
{
	//-------------------------------------------------------------------
	public abstract class ServerCommand : SbNetCommand
	{
		public abstract void Execute(IPitClient client);
	}
}
