/*
 * Asks the server to craft from a recipe id and a level, both written as ints. Execute forwards
 * the request to the server's Execute overload for this type, and Get reuses one shared instance.
 */
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
    public class CraftItemRequest : ClientRequest
    {
        public int RecipeId;
        public int Level;



        public override byte TypeIdentityByte => PitRequestType.RequestCraftItem;

        protected override int GetCacheBufferSize()
        {
            // Eight bytes: two 4-byte ints, RecipeId then Level, which Deserialize reads back in
            // the same order.
            return 8;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(RecipeId);
            data.Write(Level);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            RecipeId = data.GetInt();
            Level = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        private static readonly CraftItemRequest _cache = new CraftItemRequest();

        /// <summary>
        /// Returns the same object on every call with Cache cleared, so a caller must send it
        /// before calling Get again.
        /// </summary>
        public static CraftItemRequest Get(int recipeId, int level)
        {
            _cache.Cache = null;
            _cache.RecipeId = recipeId;
            _cache.Level = level;
            return _cache;
        }
    }
}
