/*
 * Client-to-server request that asks the server to inspect one quest by id. Get reuses a single
 * static instance, so each call overwrites the previous request's QuestId and must be sent before
 * the next Get; the payload is only the 4-byte quest id.
 */
namespace ThePit.Logic.Network.Requests
{
    using ThePit.Logic.Quests;
    using NUtility;
    using NUtility.Shared.Network;

    public class InspectQuestRequest : ClientRequest
    {
        #region Members (2)

        public int QuestId;

        /// <summary>
        /// Shared by every caller of Get; no new request object is made per call.
        /// </summary>
        private static readonly InspectQuestRequest _cache = new InspectQuestRequest();
        #endregion Fields

        #region Constructors (1)

        public InspectQuestRequest()
        {
        }

        #endregion Constructors

        #region Methods (4)

        public override void Execute(IPitServer server, IServerSession session)
        {
            // Handling is dispatched back to the server's overload for this request type.
            server.Execute(session, this);
        }
        public static InspectQuestRequest Get(PitQuest quest)
        {
            // Cache is cleared so the next serialization reflects the new quest id.
            _cache.Cache = null;
            _cache.QuestId = quest.Id;
            return _cache;
        }
        #endregion Methods

        #region Network (2)

        public override byte TypeIdentityByte
        {
            get
            {
                return (byte)'f';
            }
        }

        // protected Properties (1) 

        protected override int GetCacheBufferSize()
        {
            // One int: the quest id.
            return 4;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(this.QuestId);
        }
        public override void Deserialize(IBinaryBuffer data)
        {
            this.QuestId = data.GetInt();
        }
        #endregion //Network
    }
}
