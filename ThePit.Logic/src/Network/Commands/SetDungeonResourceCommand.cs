/*
 * Sends a dungeon resource's rarity, material, deplete count and fill percentage. Set copies these
 * from a DungeonResource, and Execute writes the counts onto the object that DungeonResource.Get
 * returns for that rarity and material.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Crafting;
using ThePit.Logic.Dungeons;


namespace ThePit.Logic.Network.Commands
{
	//-------------------------------------------------------------------
	public class SetDungeonResourceCommand : ServerCommand
	{

		public RarityType Rarity;
		public CraftingMaterial Material;
		public int DepleteCount;
		public byte PercentFull;


		public override byte TypeIdentityByte
		{
			get { return PitCommandType.CommandSetDungeonResource; }
		}

		protected override int GetCacheBufferSize()
		{
			// Three bytes and one int, 7 bytes.
			return sizeof(byte) * 3 + sizeof(int);
		}

		public void Set(DungeonResource value)
		{
			this.Cache = null;
			this.Rarity = value.Rarity;
			this.Material = value.Material;
			this.DepleteCount = value.DepleteCount;
			this.PercentFull = value.PercentFull;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write((byte)Rarity);
			data.Write((byte)Material);
			data.Write(DepleteCount);
			data.Write(PercentFull);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			Rarity = (RarityType)data.GetByte();
			Material = (CraftingMaterial)data.GetByte();
			DepleteCount = data.GetInt();
			PercentFull = data.GetByte();
		}

		public override void Execute(IPitClient client)
		{
			// The result is updated in place with no null check, so Get must return an object for
			// every rarity and material pair this command carries.
			var res = DungeonResource.Get(Rarity, Material);
			res.DepleteCount = DepleteCount;
			res.PercentFull = PercentFull;
		}
	}
}
