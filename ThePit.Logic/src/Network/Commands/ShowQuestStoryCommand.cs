/*
 * Delivers a quest's story text to the client. After the 4-byte quest id, the text goes through
 * WriteLongString and GetLongString. Execute stores the text on the quest when the client has it,
 * and in either case fires ShowQuestStoryEventArgs with the text.
 */
namespace ThePit.Logic.Network.Commands
{
    public class ShowQuestStoryCommand : ServerCommand
    {
        public int QuestId;
        public string Story;

        public override byte TypeIdentityByte
        {
            get { return 63; }
        }


        protected override int GetCacheBufferSize()
        {
            // 4 for the id, then 4 plus the character count; a 100-character story gives 108.
            return 4 + 4 + this.Story.Length;
        }

        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            data.Write(this.QuestId);
            data.WriteLongString(this.Story);
        }

        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            this.QuestId = data.GetInt();
            this.Story = data.GetLongString();
        }

        public override void Execute(ThePit.Logic.Client.IPitClient client)
        {
            var quest = client.Quests.Get(this.QuestId);
            if(quest != null)
            {
                quest.Story = this.Story;
            }

            var args = new ThePit.Logic.Events.ShowQuestStoryEventArgs(this.Story);
            client.FireEvent(args);
        }
    }
}
