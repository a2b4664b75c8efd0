/*
 * Server command, type byte 40, that copies a quest's display data onto the client. Set flattens a
 * PitQuest into ids and values, and Serialize and Deserialize move them in the same field order.
 * Execute finds or creates the client quest, resolves its reward item and target dungeon by id,
 * and marks it loaded. References travel only as ids, and int.MinValue stands for no target
 * dungeon.
 */
using NUtility.Shared.Network;
using System;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Items;
using ThePit.Logic.Quests;
namespace ThePit.Logic.Network.Commands
{
    public class CreateQuestCommand : ServerCommand
    {
        public int QuestId;
        public string Name;
        public PitQuestType QuestType;
        public DireFaction Faction;
        public RarityType Rarity;
        public DateTime ExpireTimeUtc;
        public byte Level;
        public int ItemId;
        public int SilversReward;
        public int RequiredPoints;
        public int TargetDungeonId;
        public override byte TypeIdentityByte { get { return 40; } }
        
        /// <summary>
        /// The fixed fields come to 32 bytes: five ints at 4, the expiry ticks at 8 and four single
        /// bytes. That leaves 2 plus Name.Length for the name.
        /// </summary>
        protected override int GetCacheBufferSize() 
        {
            return 34 + this.Name.Length;
        }
        public void Set(PitQuest value)
        {
            // Clears the inherited Cache before the fields change, as every Set in these commands
            // does.
            this.Cache = null;
            this.QuestId = value.Id;
            this.Name = value.Name;
            this.QuestType = value.QuestType;
            this.Faction = value.Faction;
            this.Rarity = value.Rarity;
            this.ExpireTimeUtc = value.ExpireTimeUtc;
            // Level goes on the wire as one byte, so it round-trips only for values 0 to 255.
            this.Level = (byte)value.Level;
            this.ItemId = value.RewardItem.Id;
            this.SilversReward = value.SilversReward;
            this.RequiredPoints = value.RequiredPoints;
            // A quest with no target dungeon is encoded as int.MinValue, and Execute checks for
            // that value before building a placeholder.
            this.TargetDungeonId = ((value.TargetDungeon == null) ? int.MinValue : value.TargetDungeon.Id);
        }
        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(this.QuestId);
            data.Write(this.Name);
            data.Write((byte)this.QuestType);
            data.Write((byte)this.Faction);
            data.Write((byte)this.Rarity);
            // Expiry travels as DateTime ticks, and Deserialize rebuilds it with DateTimeKind.Utc,
            // so the client value is marked as UTC.
            data.Write(this.ExpireTimeUtc.Ticks);
            data.Write(this.Level);
            data.Write(this.ItemId);
            data.Write(this.SilversReward);
            data.Write(this.RequiredPoints);
            data.Write(this.TargetDungeonId);
        }
        public override void Deserialize(IBinaryBuffer data)
        {
            this.QuestId = data.GetInt();
            this.Name = data.GetString();
            this.QuestType = (PitQuestType)data.GetByte();
            this.Faction = (DireFaction)data.GetByte();
            this.Rarity = (RarityType)data.GetByte();
            this.ExpireTimeUtc = new DateTime(data.GetLong(), DateTimeKind.Utc);
            this.Level = data.GetByte();
            this.ItemId = data.GetInt();
            this.SilversReward = data.GetInt();
            this.RequiredPoints = data.GetInt();
            this.TargetDungeonId = data.GetInt();
        }
        public override void Execute(IPitClient client)
        {
            PitQuest pitQuest;
            if (!client.Quests.TryGetValue(this.QuestId, out pitQuest))
            {
                // An unknown quest id gets an empty quest, registered before its fields are
                // filled.
                pitQuest = new PitQuest() { Id = this.QuestId };
                client.Quests.Add(pitQuest);
            }
            {
                PitDungeon pitDungeon = client.Dungeons.Get(this.TargetDungeonId);
                // An unknown dungeon id gets a placeholder named [?LOADING?], registered under
                // that id, so the quest has an object to point at.
                if (pitDungeon == null && this.TargetDungeonId != int.MinValue)
                {
                    pitDungeon = new PitDungeon(false) { Id = this.TargetDungeonId, Name = "[?LOADING?]" };
                    client.Dungeons.Add(pitDungeon);
                }
                pitQuest.Name = this.Name;
                pitQuest.QuestType = this.QuestType;
                pitQuest.Faction = this.Faction;
                pitQuest.Rarity = this.Rarity;
                pitQuest.ExpireTimeUtc = this.ExpireTimeUtc;
                pitQuest.Level = this.Level;
                pitQuest.RewardItem = client.Items.Get(this.ItemId);
                pitQuest.SilversReward = this.SilversReward;
                pitQuest.RequiredPoints = this.RequiredPoints;
                pitQuest.TargetDungeon = pitDungeon;
                // IsLoaded is set only after every field has been copied.
                pitQuest.IsLoaded = true;
            }
        }
    }
}
