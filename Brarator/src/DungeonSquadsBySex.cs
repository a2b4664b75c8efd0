/*
 * Returns Female when asked for and set, else Default, else Female; the result is null only when
 * both slots are empty.
 */
using System;
using ThePit.Logic.Dungeons;

[Serializable]
public class DungeonSquadsBySex
{
	public DungeonSquadController Default;

	public DungeonSquadController Female;

	public DungeonSquadController Get(bool isFemale)
	{
		if (isFemale && Female != null)
		{
			return Female;
		}
		if (Default == null)
		{
			return Female;
		}
		return Default;
	}
}
