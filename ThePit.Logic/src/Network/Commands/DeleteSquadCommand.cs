/*
 * Server command, type byte 67, that removes a squad by id from the client. It runs the squad's
 * OnDelete and clears the selection if that squad was selected. An unknown id does nothing.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
namespace ThePit.Logic.Network.Commands
{
    public class DeleteSquadCommand : ServerCommand
    {
        private static readonly DeleteSquadCommand _cache = new DeleteSquadCommand();
        public int SquadId;
        public override byte TypeIdentityByte { get { return 67; } }
        
        protected override int GetCacheBufferSize() 
        {
            return 4;
        }
        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(this.SquadId);
        }
        public override void Deserialize(IBinaryBuffer data)
        {
            this.SquadId = data.GetInt();
        }
        public override void Execute(IPitClient client)
        {
            var squad = client.Squads.Remove(this.SquadId);
            if (squad == null)
            {
                return;
            }
            squad.OnDelete();
            if (client.SelectedSquad == squad)
            {
                client.SelectedSquad = null;
            }
        }
        public static DeleteSquadCommand Get(int squadId)
        {
            // Every call refills and returns the same static instance, so each result replaces the
            // id held by the one before it.
            DeleteSquadCommand._cache.Cache = null;
            DeleteSquadCommand._cache.SquadId = squadId;
            return DeleteSquadCommand._cache;
        }
    }
}
