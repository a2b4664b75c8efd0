/*
 * Tells the client to reset one squad, named by id. The whole payload is the 4-byte squad id: Set
 * stores it, and Execute calls ClientReset on the squad when the client knows it, doing nothing
 * otherwise.
 */
namespace ThePit.Logic.Network.Commands
{
    public class SetSquadHiddenCommand : ServerCommand
    {
        public int SquadId;

        public override byte TypeIdentityByte
        {
            get { return 45; }
        }


        protected override int GetCacheBufferSize()
        {
            return 4;
        }

        public void Set(int squadId)
        {
            this.Cache = null;
            this.SquadId = squadId;
        }

        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            data.Write(this.SquadId);
        }

        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            this.SquadId = data.GetInt();
        }

        public override void Execute(ThePit.Logic.Client.IPitClient client)
        {
            var squad = client.Squads.Get(this.SquadId);
            // Unlike the Set commands here, no placeholder is created for an unknown squad id.
            if(squad != null)
            {
                squad.ClientReset();
            }
        }
    }
}
