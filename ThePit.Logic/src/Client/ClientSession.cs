/*
 * Connects the game client to the server. OnData, the base session's hook for incoming payloads,
 * parses each payload into a ServerCommand and queues it, and the client drains the queue by
 * polling GetNextCommand. The queue is locked on both sides, so receiving and consuming may run on
 * different threads. Login, CreateAccount and ResetPassword pack their strings into a blob with
 * NCrypt.Serialize and send it inside the matching request command. A disconnect is passed on to
 * the IPitClient given at construction.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using NUtility.Shared.Logging;
using NUtility.Shared.Network;
using ThePit.Logic.Network;
using static ThePit.Logic.Network.PitCommandType;
using ThePit.Logic.Network.Requests;

namespace ThePit.Logic.Client
{
    public class ClientSession : SbClientSession
    {
        /// <summary>
        /// Static, so one command factory is shared by every session.
        /// </summary>
        private static readonly PitCommandFactory _factory = new PitCommandFactory();

        private readonly IPitClient _state;
        private readonly IBraratorLogger _logger;
        /// <summary>
        /// A single buffer is reused: Set replaces its contents on every OnData call.
        /// </summary>
        private readonly IBinaryBuffer _readBuffer = new BinaryBuffer();
        private readonly Queue<ServerCommand> _commands = new Queue<ServerCommand>();

        public ClientSession(IBraratorLogger logger, Socket socket, IPitClient state) : base(logger, socket, false, 40960)
        {
            _logger = logger;
            _state = state;
        }

        protected override void OnDisconnect(SbNetDisconnectReason reason)
        {
            try
            {
                // _state may be null, hence the null-conditional call; any exception is logged
                // here so it does not reach the base session.
                _state?.Disconnect(reason);
            }
            catch (System.Exception e)
            {
                _logger.E(this, nameof(OnDisconnect), e, true);
            }
        }

        protected override void OnData(byte[] data)
        {
            try
            {
                _readBuffer.Set(data);

                // If the factory produces something other than a ServerCommand, the cast throws,
                // and the catch below logs it and drops that payload.
                var command = (ServerCommand)SbNetCommand.Create(_factory, _readBuffer);

                lock (_commands)
                    _commands.Enqueue(command);
            }
            catch (System.Exception e)
            {
                _logger.E(this, nameof(OnData), e, true);
            }
        }

        public ServerCommand GetNextCommand()
        {
            ServerCommand command;

            // Returns null when the queue is empty instead of waiting, so callers poll.
            lock (_commands)
                command = _commands.Count > 0 ? _commands.Dequeue() : null;

            return command;
        }

        public void Login(string name, string password, string deviceId, string deviceInfo)
        {
            // The array order fixes the order of the fields inside the blob.
            string[] data = new[] { name, password, deviceId, deviceInfo };

            var blob = NCrypt.Serialize(data);

            var cmd = new AccountLoginRequest() { Blob = blob };

            Send(cmd);
        }

        public void CreateAccount(string name, string password, string email, string deviceId, string deviceInfo)
        {
            string[] data = new[] { name, password, email, deviceId, deviceInfo };

            var blob = NCrypt.Serialize(data);

            var cmd = new AccountCreateRequest() { Blob = blob };

            Send(cmd);
        }

        public void ResetPassword(string email, string deviceId, string deviceInfo)
        {
            string[] data = new[] { email, deviceId, deviceInfo };

            var blob = NCrypt.Serialize(data);

            var cmd = new AccountResetPasswordRequest() { Blob = blob };

            Send(cmd);
        }

        protected override void OnConnectionSuccess()
        {
        }
    }
}
