/*
 * Sends a community quest tracker's progress to the client. Set copies it into the single Progress
 * instance, which serializes itself, and Execute copies the received progress into the matching
 * quest's CommunityTracker.
 */
using ThePit.Logic.Quests;
using NUtility;
using NUtility.Shared.Network;
using ThePit.Logic.Client;

namespace ThePit.Logic.Network.Commands
{
    public class SetQuestCommunityTrackerCommand : ServerCommand
    {
        public readonly QuestProgress Progress = new QuestProgress();

        public override byte TypeIdentityByte => 34;

        protected override int GetCacheBufferSize()
        {
            return 17;
        }

        public void Set(CommunityQuestTracker value)
        {
            Cache = null;
            Progress.CopyFrom(value);
        }

        public override void Serialize(IBinaryBuffer data)
        {
            Progress.Serialize(data);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            Progress.Deserialize(data);
        }

        public override void Execute(IPitClient client)
        {
            // No placeholder is made here, so the quest with Progress.QuestId must already be in
            // client.Quests when this arrives.
            var quest = client.Quests.Get(Progress.QuestId);

            quest.CommunityTracker.CopyFrom(Progress);
        }
    }
}
