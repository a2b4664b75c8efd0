/*
 * Picks the squad controller for a dungeon squad from its leader's race and sex. Get(PitSquad)
 * forwards the leader's race and sex, and GetInternal maps the race to its DungeonSquadsBySex
 * table, using Human for races with no case. That table then picks the female or default
 * controller. If the race table yields null, Get retries on the Default table with the same sex,
 * and it can still return null when that table is empty too.
 */
using System;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;

[Serializable]
public class DungeonSquadsByRace
{
	/// <summary>
	/// This is the last resort for every race. All tables start as empty instances, so GetInternal
	/// can call Get on any of them without a null check. An empty table returns null, which sends
	/// the lookup here.
	/// </summary>
	public DungeonSquadsBySex Default = new DungeonSquadsBySex();

	/// <summary>
	/// Adding a race needs both a field here and an arm in GetInternal; without the arm, the race
	/// silently uses the Human table.
	/// </summary>
	public DungeonSquadsBySex Barbarian = new DungeonSquadsBySex();

	public DungeonSquadsBySex Cultist = new DungeonSquadsBySex();

	public DungeonSquadsBySex Cyclops = new DungeonSquadsBySex();

	public DungeonSquadsBySex Demon = new DungeonSquadsBySex();

	public DungeonSquadsBySex Succubus = new DungeonSquadsBySex();

	public DungeonSquadsBySex Dragonite = new DungeonSquadsBySex();

	public DungeonSquadsBySex Drooge = new DungeonSquadsBySex();

	public DungeonSquadsBySex Dwarf = new DungeonSquadsBySex();

	public DungeonSquadsBySex Gargoyle = new DungeonSquadsBySex();

	public DungeonSquadsBySex Ghoul = new DungeonSquadsBySex();

	public DungeonSquadsBySex Gnome = new DungeonSquadsBySex();

	public DungeonSquadsBySex Goblin = new DungeonSquadsBySex();

	public DungeonSquadsBySex Gorgon = new DungeonSquadsBySex();

	public DungeonSquadsBySex Halfling = new DungeonSquadsBySex();

	public DungeonSquadsBySex Hissling = new DungeonSquadsBySex();

	public DungeonSquadsBySex Hobgoblin = new DungeonSquadsBySex();

	public DungeonSquadsBySex Homunculus = new DungeonSquadsBySex();

	public DungeonSquadsBySex Human = new DungeonSquadsBySex();

	public DungeonSquadsBySex Imp = new DungeonSquadsBySex();

	public DungeonSquadsBySex Kobold = new DungeonSquadsBySex();

	public DungeonSquadsBySex Krolv = new DungeonSquadsBySex();

	public DungeonSquadsBySex Lich = new DungeonSquadsBySex();

	public DungeonSquadsBySex Minotaur = new DungeonSquadsBySex();

	public DungeonSquadsBySex Mummy = new DungeonSquadsBySex();

	public DungeonSquadsBySex Nymph = new DungeonSquadsBySex();

	public DungeonSquadsBySex Ogre = new DungeonSquadsBySex();

	public DungeonSquadsBySex Orc = new DungeonSquadsBySex();

	public DungeonSquadsBySex Reaper = new DungeonSquadsBySex();

	public DungeonSquadsBySex Skeleton = new DungeonSquadsBySex();

	public DungeonSquadsBySex Vampire = new DungeonSquadsBySex();

	public DungeonSquadsBySex Vultare = new DungeonSquadsBySex();

	public DungeonSquadsBySex Werewolf = new DungeonSquadsBySex();

	public DungeonSquadsBySex Wight = new DungeonSquadsBySex();

	public DungeonSquadsBySex Zombie = new DungeonSquadsBySex();

	public DungeonSquadsBySex WoodElf = new DungeonSquadsBySex();

	public DungeonSquadsBySex HighElf = new DungeonSquadsBySex();

	public DungeonSquadsBySex DarkElf = new DungeonSquadsBySex();

	public DungeonSquadsBySex GiantFrost = new DungeonSquadsBySex();

	public DungeonSquadsBySex GiantFire = new DungeonSquadsBySex();

	public DungeonSquadsBySex GiantStone = new DungeonSquadsBySex();

	public DungeonSquadsBySex GiantStorm = new DungeonSquadsBySex();

	public DungeonSquadsBySex GiantHill = new DungeonSquadsBySex();

	public DungeonSquadsBySex TrollIce = new DungeonSquadsBySex();

	public DungeonSquadsBySex TrollFire = new DungeonSquadsBySex();

	public DungeonSquadsBySex TrollStone = new DungeonSquadsBySex();

	public DungeonSquadsBySex TrollStorm = new DungeonSquadsBySex();

	public DungeonSquadsBySex TrollForest = new DungeonSquadsBySex();

	public DungeonSquadsBySex TrollCave = new DungeonSquadsBySex();

	public DungeonSquadsBySex ElementalEarth = new DungeonSquadsBySex();

	public DungeonSquadsBySex ElementalFire = new DungeonSquadsBySex();

	public DungeonSquadsBySex ElementalPoison = new DungeonSquadsBySex();

	public DungeonSquadsBySex ElementalDisease = new DungeonSquadsBySex();

	public DungeonSquadsBySex ElementalLightning = new DungeonSquadsBySex();

	public DungeonSquadsBySex ElementalCold = new DungeonSquadsBySex();

	public DungeonSquadsBySex GolemEarth = new DungeonSquadsBySex();

	public DungeonSquadsBySex GolemFire = new DungeonSquadsBySex();

	public DungeonSquadsBySex GolemStorm = new DungeonSquadsBySex();

	public DungeonSquadsBySex GolemIce = new DungeonSquadsBySex();

	public DungeonSquadsBySex GolemVenom = new DungeonSquadsBySex();

	public DungeonSquadsBySex GolemMarble = new DungeonSquadsBySex();

	public DungeonSquadsBySex GolemFlesh = new DungeonSquadsBySex();

	/// <summary>
	/// Serves RaceType.Huppopotamus; the field name and the enum name differ, so search for both
	/// when editing.
	/// </summary>
	public DungeonSquadsBySex Huppo = new DungeonSquadsBySex();

	/// <summary>
	/// Only the leader's race and sex are used, and the squad must not be null.
	/// </summary>
	public DungeonSquadController Get(PitSquad squad)
	{
		return Get(squad.LeaderRace, squad.LeaderSex);
	}

	/// <summary>
	/// Returns the race-specific controller when one exists, otherwise the Default table's
	/// controller, which may also be null.
	/// </summary>
	public DungeonSquadController Get(RaceType race, SexType sex)
	{
		DungeonSquadController internalSquad = GetInternal(race, sex);
		if (internalSquad == null)
		{
			// Example: a female Kobold with an empty Kobold table gets null from GetInternal, then
			// Default.Get(true). That returns Default's Female controller if it is set, else its
			// Default one.
			return Default.Get(sex == SexType.Female);
		}
		return internalSquad;
	}

	private DungeonSquadController GetInternal(RaceType race, SexType sex)
	{
		// Only SexType.Female counts as female; any other value asks each table for its non-female
		// controller.
		bool isFemale = sex == SexType.Female;
		// Races without an arm use the Human table first, so they reach the Default table only
		// when the Human lookup is also null.
		return race switch
		{
			RaceType.Barbarian => Barbarian.Get(isFemale), 
			RaceType.Cultist => Cultist.Get(isFemale), 
			RaceType.Cyclops => Cyclops.Get(isFemale), 
			RaceType.DarkElf => DarkElf.Get(isFemale), 
			RaceType.Demon => Demon.Get(isFemale), 
			RaceType.Dragonite => Dragonite.Get(isFemale), 
			RaceType.Drooge => Drooge.Get(isFemale), 
			RaceType.Dwarf => Dwarf.Get(isFemale), 
			RaceType.ElementalCold => ElementalCold.Get(isFemale), 
			RaceType.ElementalDisease => ElementalDisease.Get(isFemale), 
			RaceType.ElementalEarth => ElementalEarth.Get(isFemale), 
			RaceType.ElementalFire => ElementalFire.Get(isFemale), 
			RaceType.ElementalLightning => ElementalLightning.Get(isFemale), 
			RaceType.ElementalPoison => ElementalPoison.Get(isFemale), 
			RaceType.Gargoyle => Gargoyle.Get(isFemale), 
			RaceType.Ghoul => Ghoul.Get(isFemale), 
			RaceType.GiantFire => GiantFire.Get(isFemale), 
			RaceType.GiantFrost => GiantFrost.Get(isFemale), 
			RaceType.GiantHill => GiantHill.Get(isFemale), 
			RaceType.GiantStone => GiantStone.Get(isFemale), 
			RaceType.GiantStorm => GiantStorm.Get(isFemale), 
			RaceType.GolemEarth => GolemEarth.Get(isFemale), 
			RaceType.GolemFire => GolemFire.Get(isFemale), 
			RaceType.GolemFlesh => GolemFlesh.Get(isFemale), 
			RaceType.GolemIce => GolemIce.Get(isFemale), 
			RaceType.GolemMarble => GolemMarble.Get(isFemale), 
			RaceType.GolemStorm => GolemStorm.Get(isFemale), 
			RaceType.GolemVenom => GolemVenom.Get(isFemale), 
			RaceType.Gnome => Gnome.Get(isFemale), 
			RaceType.Goblin => Goblin.Get(isFemale), 
			RaceType.Gorgon => Gorgon.Get(isFemale), 
			RaceType.Halfling => Halfling.Get(isFemale), 
			RaceType.HighElf => HighElf.Get(isFemale), 
			RaceType.Hissling => Hissling.Get(isFemale), 
			RaceType.Hobgoblin => Hobgoblin.Get(isFemale), 
			RaceType.Homunculus => Homunculus.Get(isFemale), 
			RaceType.Huppopotamus => Huppo.Get(isFemale), 
			RaceType.Human => Human.Get(isFemale), 
			RaceType.Imp => Imp.Get(isFemale), 
			RaceType.Kobold => Kobold.Get(isFemale), 
			RaceType.Krolv => Krolv.Get(isFemale), 
			RaceType.Lich => Lich.Get(isFemale), 
			RaceType.Minotaur => Minotaur.Get(isFemale), 
			RaceType.Mummy => Mummy.Get(isFemale), 
			RaceType.Nymph => Nymph.Get(isFemale), 
			RaceType.Ogre => Ogre.Get(isFemale), 
			RaceType.Orc => Orc.Get(isFemale), 
			RaceType.Reaper => Reaper.Get(isFemale), 
			RaceType.Skeleton => Skeleton.Get(isFemale), 
			RaceType.Succubus => Succubus.Get(isFemale), 
			RaceType.TrollCave => TrollCave.Get(isFemale), 
			RaceType.TrollFire => TrollFire.Get(isFemale), 
			RaceType.TrollForest => TrollForest.Get(isFemale), 
			RaceType.TrollIce => TrollIce.Get(isFemale), 
			RaceType.TrollStone => TrollStone.Get(isFemale), 
			RaceType.TrollStorm => TrollStorm.Get(isFemale), 
			RaceType.Vampire => Vampire.Get(isFemale), 
			RaceType.Vultare => Vultare.Get(isFemale), 
			RaceType.Werewolf => Werewolf.Get(isFemale), 
			RaceType.Wight => Wight.Get(isFemale), 
			RaceType.WoodElf => WoodElf.Get(isFemale), 
			RaceType.Zombie => Zombie.Get(isFemale), 
			_ => Human.Get(isFemale), 
		};
	}
}
