/*
 * Builds, in its static constructor, one shared DungeonResource for every rarity and crafting
 * material pair and indexes each one both by that pair and by its lowercased name. Each instance
 * can be attached to one dungeon node, and the Node setter keeps the link two-way. Each instance
 * also tracks a deplete count and a fill percentage. A change to either notifies the attached node
 * and marks the cached SetDungeonResourceCommand for refresh on the next GetSetCommand call.
 */
using System;
using System.Collections.Generic;
using NUtility.Shared;
using ThePit.Logic.Crafting;
using ThePit.Logic.Events;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Dungeons
{
	public class DungeonResource
	{
		/// <summary>
		/// The tables are one longer than the value counts, and lookups index them by each enum
		/// value cast to int.
		/// </summary>
		private static readonly int MAX_RARITY = PitConstants.RarityTypes.Length + 1;
		private static readonly int MAX_MATERIAL = PitConstants.CraftingMaterials.Length + 1;

		private static readonly DungeonResource[][] _byRarityStat = new DungeonResource[MAX_RARITY][];
		private static readonly List<DungeonResource> _values = new List<DungeonResource>();
		private static readonly Dictionary<string, DungeonResource> _byName = new Dictionary<string, DungeonResource>();


		public readonly string Name;
		public readonly string ChatLink;
		public readonly RarityType Rarity;
		public readonly CraftingMaterial Material;
		public readonly bool IsMagic;

		public DateTime NextRumorTimeUtc;

		private DungeonNode _node;
		private int _depleteCount;
		private byte _percentFull;
		private SetDungeonResourceCommand _setCommand;

		public static IEnumerable<DungeonResource> AllResources => _values;

		public DungeonNode Node
		{
			get { return _node; }
			set
			{
				// The old node's back-reference is cleared only if it still points at this
				// resource, so a node already given another resource keeps it.
				if(ReferenceEquals(_node, value))
					return;

				var old = _node;
				_node = value;

				if(!ReferenceEquals(old, null) && ReferenceEquals(old.Resource, this))
					old.Resource = null;

				if(!ReferenceEquals(_node, null))
					_node.Resource = this;
			}
		}

		public int DepleteCount
		{
			get { return _depleteCount; }
			set
			{
				// An unchanged value returns early, so the node is not notified and the command is
				// not marked for refresh.
				if(_depleteCount == value)
					return;

				_depleteCount = value;

				if(!ReferenceEquals(_node, null))
					_node.OnPrivateChanged();

				_refreshSetCommand = true;
			}
		}

		public byte PercentFull
		{
			get { return _percentFull; }
			set
			{
				// Values above 100 are clamped before the equality check, so setting 150 stores
				// 100.
				if(value > 100)
					value = 100;

				if(_percentFull == value)
					return;

				_percentFull = value;

				if(!ReferenceEquals(_node, null))
					_node.OnPrivateChanged();

				_refreshSetCommand = true;
			}
		}


		static DungeonResource()
		{
			//	construct all resource types
			for(var i = 0;i < MAX_RARITY;i++)
				_byRarityStat[i] = new DungeonResource[MAX_MATERIAL];

			foreach(var rarity in PitConstants.RarityTypes)
				foreach(var material in PitConstants.CraftingMaterials)
				{
					var resource = new DungeonResource(rarity, material);

					_byRarityStat[(int) rarity][(int) material] = resource;
					_values.Add(resource);

					// Names are stored lowercased so that Get(string) matches without regard to
					// case.
					_byName[resource.Name.ToLower()] = resource;
				}
		}

		/// <summary>
		/// Starts true so that the first GetSetCommand call fills the command.
		/// </summary>
		private bool _refreshSetCommand = true;

		private DungeonResource(RarityType rarity, CraftingMaterial material)
		{
			Rarity = rarity;
			Material = material;
			IsMagic = Material.IsMagic();

			if(material == CraftingMaterial.Skull)
				Name = GetSizeName(rarity) + " Pile of Skulls";
			else
				Name = GetSizeName(rarity) + " " + material.GetName(1) + " Supply";
			
			ChatLink = ChatLinkHelper.GetLink(this);
		}

		/// <summary>
		/// Creates the command once and then reuses the same object. Set runs only after a value
		/// has changed, so every caller receives the shared instance.
		/// </summary>
		public SetDungeonResourceCommand GetSetCommand()
		{
			if(_setCommand == null)
				_setCommand = new SetDungeonResourceCommand();

			if(!_refreshSetCommand)
				return _setCommand;

			_refreshSetCommand = false;
			_setCommand.Set(this);

			return _setCommand;
		}

		public void ResetValues()
		{
			DepleteCount = 0;
			PercentFull = 0;
		}

		public override string ToString()
		{
			return ChatLink;
		}
		
		public static DungeonResource Get(string name)
		{
			DungeonResource o;
			// Returns null when no name matches, because TryGetValue leaves o at its default.
			_byName.TryGetValue(name.ToLower(), out o);
			return o;
		}

		public static DungeonResource Get(RarityType rarity, CraftingMaterial material)
		{
			// A NULL rarity or material returns null instead of indexing the table.
			if(rarity == RarityType.NULL || material == CraftingMaterial.NULL)
				return null;

			return _byRarityStat[(int) rarity][(int) material];
		}

		private static string GetSizeName(RarityType rarity)
		{
			switch(rarity)
			{
				case RarityType.R1: return "Tiny";
				case RarityType.R2: return "Small";
				case RarityType.R3: return "Modest";
				case RarityType.R4: return "Medium";
				case RarityType.R5: return "Large";
				case RarityType.R6: return "Massive";
				default: throw new EnumValueException();
			}
		}
	}
}
