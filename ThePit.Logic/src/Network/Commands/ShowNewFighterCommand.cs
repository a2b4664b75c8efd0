/*
 * Asks the client to show a fighter as new. The payload is only the fighter id; Execute looks the
 * fighter up and raises ShowNewFighterEventArgs with the result.
 */
namespace ThePit.Logic.Network.Commands
{
    public class ShowNewFighterCommand : ServerCommand
    {
        public int FighterId;

        public override byte TypeIdentityByte
        {
            get { return 77; }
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
            var args = new ThePit.Logic.Events.ShowNewFighterEventArgs(fighter);
            client.FireEvent(args);
        }


        /// <summary>
        /// One shared instance: each Get clears Cache and overwrites FighterId, so the returned
        /// object must be used before Get is called again.
        /// </summary>
        private static readonly ShowNewFighterCommand _cache = new ShowNewFighterCommand();
        public static ShowNewFighterCommand Get(Fighters.PitFighter fighter)
        {
            _cache.Cache = null;
            _cache.FighterId = fighter.Id;
            return _cache;
        }
    }
}
