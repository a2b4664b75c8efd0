/*
 * Base for item definitions keyed by an integer id; it names itself by that id and leaves the JSON
 * definition for a given app id to subclasses.
 */
using System;

namespace NUtility.Shared.Steam
{
	public abstract class SteamItemDefinition : SbHashedObject
	{
		public readonly int SteamItemDefId;

		protected SteamItemDefinition( int steamItemDefId )
		{
			SteamItemDefId = steamItemDefId;
		}

		public override string ToString()
		{
			return "SteamItemDefinition."+SteamItemDefId;
		}

		public abstract String GetDefJson( int steamAppId );
	}
}
