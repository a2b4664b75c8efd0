// Stand-in for the game's server, not the real one: one client connection on the server side.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading.Tasks;
using NUtility.Shared.Logging;
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Network;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Players;

namespace ThePit.Stubs
{
    /// <summary>
    /// The base constructor sends the IV and starts the pings. Headers are off because
    /// SbNetCommand.SendTo writes its own length. OnData runs on the socket thread, so requests
    /// are queued for the game loop.
    /// </summary>
    public class PitServerSession : SbServerSession, IServerSession
    {
        static readonly PitRequestType.PitRequestFactory _factory = new PitRequestType.PitRequestFactory();

        readonly IBinaryBuffer _readBuffer = new BinaryBuffer();
        readonly Queue<ClientRequest> _requests = new Queue<ClientRequest>();
        PitDungeon _selectedDungeon;

        public PitServerSession(IBraratorLogger logger, Socket socket) : base(logger, socket, false) { }

        public PitPlayer Player { get; set; }
        public PitDungeon SelectedDungeon { get { return _selectedDungeon; } }
        public PitSquad SelectedSquad { get; set; }
        public PitBattle Battle { get; set; }
        public HashSet<DungeonNode> MyVisibleNodes { get; } = new HashSet<DungeonNode>();
        public HashSet<PitSquad> MyVisibleSquads { get; } = new HashSet<PitSquad>();
        public string Device { get; set; }
        public string Info { get; set; }
        public int LastRequestTicks { get; set; } = Environment.TickCount;
        // The client's own idle limit on desktop (Brarator's ClientManager): 20 minutes.
        public bool IsSessionInactive { get { return Environment.TickCount - LastRequestTicks >= 20 * 60 * 1000; } }
        public bool IsCombatInactive { get { return Battle != null && IsSessionInactive; } }

        public override bool StaffMember { get { return Player != null && Player.StaffMember; } }

        public override bool IsOwner(object obj)
        {
            return obj != null && Player != null && (obj == Player || obj == Player.Guild);
        }

        protected override void OnData(byte[] data)
        {
            try
            {
                _readBuffer.Set(data);
                var request = (ClientRequest)SbNetCommand.Create(_factory, _readBuffer);
                lock (_requests)
                    _requests.Enqueue(request);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(RemoteIdentity + " dropped a frame: " + e.Message);
            }
        }

        public ClientRequest GetNextRequest()
        {
            lock (_requests)
                return _requests.Count > 0 ? _requests.Dequeue() : null;
        }

        protected override void OnDisconnect(SbNetDisconnectReason reason) { }
        protected override void OnConnectionSuccess() { }

        public void Send(ShowChatCommand command) { base.Send((ISbNetCommand)command); }
        public void Send(ShowChatCommand command, HashSet<ISbNetSendable> tested) { base.Send((ISbNetCommand)command, tested); }

        public void Popup(string title, string text, bool cacheNetworkCommand, float delaySeconds = 0f)
        {
            var command = ShowPopupCommand.Get(title, text, cacheNetworkCommand);
            if (delaySeconds <= 0f)
                Send(command);
            else
                Task.Delay(TimeSpan.FromSeconds(delaySeconds)).ContinueWith(t => Send(command));
        }

        public void AuthFailed(string message) { Send(AuthFailedCommand.Get(message)); }
        public void AuthSuccess(string message) { Send(AuthSuccessCommand.Get(message)); }

        public bool CaresAboutEvents(PitFighter fighter) { return Player != null && Player.CaresAboutEvents(fighter); }
        public bool CaresAboutEvents(FighterInstance fighter) { return Player != null && Player.CaresAboutEvents(fighter); }
        public bool CaresAboutEvents(PitPlayer oPlayer) { return Player != null && Player.CaresAboutEvents(oPlayer); }

        public void TryRefresh(DungeonNode node, HashSet<ISbNetSendable> tested)
        {
            MyVisibleNodes.Add(node);
            Send(node.GetSetLayoutCommand(), tested);
            Send(node.GetSetPrivateCommand(), tested);
        }

        public bool HasSeenNode(DungeonNode node) { return MyVisibleNodes.Contains(node); }
        public bool ForgetNode(DungeonNode node) { return MyVisibleNodes.Remove(node); }

        public void OnNewDungeon(PitDungeon dungeon, HashSet<ISbNetSendable> tested)
        {
            _selectedDungeon = dungeon;
            MyVisibleNodes.Clear();
            MyVisibleSquads.Clear();
            if (dungeon != null)
                dungeon.SendTo(this, tested);
        }
    }
}
