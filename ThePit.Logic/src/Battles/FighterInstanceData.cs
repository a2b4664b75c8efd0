/*
 * Captures a fighter's battle state as a flat record that can go through a binary buffer and then
 * be rebuilt into a live fighter. PopulateFrom copies values from an existing FighterInstance.
 * Serialize and Deserialize move the fields in one fixed order. Create looks up the stored ids in
 * the client's fighter, guild, item and player collections and builds a new instance placed on the
 * battle map. The buffer carries no field tags, so the write order and read order must stay
 * identical.
 */
using ThePit.Logic.Client;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using NUtility.Shared.Network;

namespace ThePit.Logic.Battles
{
	public class FighterInstanceData : ISbSerializable
	{
		public const int BYTE_COUNT = 105;
		
		
		public int FighterId;
		
		public int ControllerId;
		public int GuildId;
		
		public int MainHandId;
		public int OffhandId;
		public int ArmorId;
		public int TrinketId;

		public int MaxHealth;
		
		public float Defense;
		public float Magic;
		public float Luck;
		public float Attack;
		public float Aim;
		public float Deflect;
		public float Evasion;
		
		public float ResistFire;
		public float ResistFrost;
		public float ResistLightning;
		public float ResistPoison;
		public float ResistDisease;
		public float ResistHoly;
		
		public byte TeamId;
		
		public byte LocX;
		public byte LocY;
		public Direction Facing;

		public int ActionTime;
		public int Health;
		public bool IsGuarding;
		public bool GaveUp;
		public bool IsSkullReady;


		
		
		
		/// <summary>
		/// Controller, MainHand, Armor and MyBattleReport are dereferenced without checks, so they
		/// must be non-null. A missing guild, offhand or trinket is stored as int.MinValue instead.
		/// </summary>
		internal void PopulateFrom(FighterInstance instance)
		{
			FighterId = instance.Id;
			
			ControllerId = instance.Controller.Id;
			GuildId = instance.MyGuild == null ? int.MinValue : instance.MyGuild.Id;
		
			MainHandId = instance.MainHand.Id;
			OffhandId = instance.Offhand == null ? int.MinValue : instance.Offhand.Id;
			ArmorId = instance.Armor.Id;
			TrinketId = instance.Trinket == null ? int.MinValue : instance.Trinket.Id;

			MaxHealth = instance.MaxHealth;
		
			Defense = instance.Defense;
			Magic = instance.Magic;
			Luck = instance.Luck;
			Attack = instance.Attack;
			Aim = instance.Aim;
			Deflect = instance.Deflect;
			Evasion = instance.Evasion;
		
			ResistFire = instance.ResistFire;
			ResistFrost = instance.ResistFrost;
			ResistLightning = instance.ResistLightning;
			ResistPoison = instance.ResistPoison;
			ResistDisease = instance.ResistDisease;
			ResistHoly = instance.ResistHoly;
		
			// These narrowing casts keep only the low byte in the default unchecked context, so a
			// value of 300 would be sent as 44.
			TeamId = (byte) instance.TeamId;
		
			LocX = (byte) instance.MyLoc.X;
			LocY = (byte) instance.MyLoc.Y;
			Facing = instance.Facing;

			ActionTime = instance.ActionTime;
			Health = instance.Health;
			IsGuarding = instance.IsGuarding;
			GaveUp = instance.MyBattleReport.GaveUp; //hacky
			IsSkullReady = instance.IsSkullReady;
		}
		
		
		
		
		/// <summary>
		/// Fields are written in declaration order, with ints and floats first and the byte and
		/// bool values interleaved where they sit.
		/// </summary>
		public void Serialize(IBinaryBuffer data)
		{
			data.Write(FighterId);
			
			data.Write(ControllerId);
			data.Write(GuildId);
		
			data.Write(MainHandId);
			data.Write(OffhandId);
			data.Write(ArmorId);
			data.Write(TrinketId);

			data.Write(MaxHealth);
		
			data.Write(Defense);
			data.Write(Magic);
			data.Write(Luck);
			data.Write(Attack);
			data.Write(Aim);
			data.Write(Deflect);
			data.Write(Evasion);
		
			data.Write(ResistFire);
			data.Write(ResistFrost);
			data.Write(ResistLightning);
			data.Write(ResistPoison);
			data.Write(ResistDisease);
			data.Write(ResistHoly);
		
			data.Write(TeamId);
		
			data.Write(LocX);
			data.Write(LocY);
			// Direction travels as a single byte and is cast back on read, so its values must fit
			// in 0 to 255.
			data.Write((byte) Facing);

			data.Write(ActionTime);
			data.Write(Health);
			data.Write(IsGuarding);
			data.Write(GaveUp);
			data.Write(IsSkullReady);
		}
		
		/// <summary>
		/// Reads must mirror Serialize exactly, because reordering or retyping one field shifts
		/// every field read after it.
		/// </summary>
		public void Deserialize(IBinaryBuffer data)
		{
			FighterId = data.GetInt();
			
			ControllerId = data.GetInt();
			GuildId = data.GetInt();
		
			MainHandId = data.GetInt();
			OffhandId = data.GetInt();
			ArmorId = data.GetInt();
			TrinketId = data.GetInt();

			MaxHealth = data.GetInt();
		
			Defense = data.GetFloat();
			Magic = data.GetFloat();
			Luck = data.GetFloat();
			Attack = data.GetFloat();
			Aim = data.GetFloat();
			Deflect = data.GetFloat();
			Evasion = data.GetFloat();
		
			ResistFire = data.GetFloat();
			ResistFrost = data.GetFloat();
			ResistLightning = data.GetFloat();
			ResistPoison = data.GetFloat();
			ResistDisease = data.GetFloat();
			ResistHoly = data.GetFloat();
		
			TeamId = data.GetByte();
		
			LocX = data.GetByte();
			LocY = data.GetByte();
			Facing = (Direction) data.GetByte();

			ActionTime = data.GetInt();
			Health = data.GetInt();
			IsGuarding = data.GetBool();
			GaveUp = data.GetBool();
			IsSkullReady = data.GetBool();
		}
		
		
		/// <summary>
		/// Rebuilds a live fighter from the stored ids and values and wires it to its fighter,
		/// controller and map node.
		/// </summary>
		public FighterInstance Create(IPitClient client, PitBattle battle)
		{
			PitFighter with = client.Fighters.Get(FighterId);
			PitGuild guild = client.Guilds.Get(GuildId);
		
			WeaponItem weaponA = (WeaponItem) client.Items.Get(MainHandId);
			// The as casts give null when the lookup yields no item or a different item type. The
			// hard casts for main hand and armor throw on a wrong type instead.
			WeaponItem weaponB = client.Items.Get(OffhandId) as WeaponItem;
			ArmorItem armor = (ArmorItem) client.Items.Get(ArmorId);
			TrinketItem trinket = client.Items.Get(TrinketId) as TrinketItem;

			FighterInstance instance = 
				new FighterInstance(with, guild, battle, TeamId, weaponA, weaponB, armor, trinket, 
					MaxHealth, Defense, Magic, Luck, Attack, Aim, Deflect, Evasion, 
					ResistFire, ResistFrost, ResistLightning, ResistPoison, ResistDisease, ResistHoly, IsSkullReady);

			with.Instance = instance;

			// The node is kept in loc because the occupancy step at the end updates it.
			BattleNode loc = battle.Map.GetNode(LocX, LocY);
			instance.SetMyLoc(loc);
			instance.Facing = Facing;
			instance.SetActionTime(ActionTime);
			instance.SetHealth(Health);
			instance.SetIsGuarding(IsGuarding);
			instance.MyBattleReport.GaveUp = GaveUp;

			// If no player with this id is known yet, a placeholder player is added so Controller
			// is never left null.
			PitPlayer controller = client.Players.Get(ControllerId);
			if (controller == null)
			{
				//This shouldn't really be possible
				//But fighters might be sent even AFTER the full player list
				controller = new PitPlayer(false)
				{
					Id = ControllerId,
					Name = "?LOADING?"
				};
				client.Players.Add(controller);
			}
			instance.Controller = controller;

			// Matching the local player's fighter tells the battle which team belongs to this
			// client.
			if (controller == client.MyPlayer)
				battle.MyTeamId = instance.TeamId;

			// A fighter that is not combat active releases the node only if it still holds it,
			// which leaves any other occupant in place.
			if (instance.IsCombatActive)
			{
				//if alive, definitely my node
				loc.SetFighter(instance);
			}
			else
			{
				if (loc.Fighter == instance)
				{
					//if dead, and was previously my node, clean that up
					loc.SetFighter(null);
				}
			}
			return instance;
		}
	}
}
