/*
 * Asks the client to open the fighter editor for one fighter. The payload is only the fighter id;
 * Execute looks the fighter up and raises ShowFighterEditorEventArgs with the result.
 */
namespace ThePit.Logic.Network.Commands
{
    public class ShowFighterEditorCommand : ServerCommand
    {
        public int FighterId;

        public override byte TypeIdentityByte
        {
            get { return 79; }
        }


        protected override int GetCacheBufferSize()
        {
            return 4;
        }

        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            data.Write(this.FighterId);
        }

        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            this.FighterId = data.GetInt();
        }

        public override void Execute(ThePit.Logic.Client.IPitClient client)
        {
            var fighter = client.Fighters.Get(this.FighterId);
            var args = new ThePit.Logic.Events.ShowFighterEditorEventArgs(fighter);
            client.FireEvent(args);
        }


        /// <summary>
        /// One shared instance: each Get clears Cache and overwrites FighterId, so a returned
        /// command must be used before the next Get call.
        /// </summary>
        private static readonly ShowFighterEditorCommand _cache = new ShowFighterEditorCommand();
        public static ShowFighterEditorCommand Get(Fighters.PitFighter fighter)
        {
            _cache.Cache = null;
            _cache.FighterId = fighter.Id;
            return _cache;
        }
    }
}
