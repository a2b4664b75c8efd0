/*
 * Server-side session that remembers, for each sendable object, the change id last sent to this
 * client, so objects are resent only after they change. The command Send overloads push a
 * command's context objects before the command itself, so the receiver already has them. The
 * object overloads share one tested set across all given objects, so shared dependencies go out
 * only once. A single spare tested set is lent out and taken back, to avoid allocating a new set
 * for each send.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using NUtility.Shared.Logging;

namespace NUtility.Shared.Network
{
    public abstract class SbServerSession : SbNetSession, ISbServerSession
    {
        /// <summary>
        /// Shared by all server sessions; each new session takes the next value.
        /// </summary>
        private static int _idInc;

        private readonly int _id;
        private readonly Dictionary<ISbNetSendable, int> _lastMemory = new Dictionary<ISbNetSendable, int>();
        private readonly IBraratorLogger _logger;

        private HashSet<ISbNetSendable> _sendTestHash;

        public abstract bool StaffMember { get; }
        public abstract bool IsOwner(object obj);

        public int Id { get { return _id; } }

        protected SbServerSession(IBraratorLogger logger, Socket socket, bool sendHeaders, int maxCommandSize = 40960)
            : base(logger, socket, sendHeaders, isServer: true, maxCommandSize: maxCommandSize)
        {
            _id = _idInc++;
            _logger = logger;
        }

        /// <summary>
        /// Returns false only when this exact change id is already recorded; otherwise it records
        /// the id and returns true, telling the caller to send.
        /// </summary>
        public bool TrySetMemory(ISbNetSendable obj, int lastChangedId)
        {
            int memoryId;
            if (_lastMemory.TryGetValue(obj, out memoryId) && memoryId == lastChangedId)
                return false;
            _lastMemory[obj] = lastChangedId;
            return true;
        }

        public bool IsKnown(ISbNetSendable obj)
        {
            return _lastMemory.ContainsKey(obj);
        }

        /// <summary>
        /// After Forget, the next send of the object goes out whatever its change id.
        /// </summary>
        public bool Forget(ISbNetSendable obj)
        {
            return _lastMemory.Remove(obj);
        }

        public override void Send(ISbNetCommand command, HashSet<ISbNetSendable> tested)
        {
            #region Send Context Objects
            if (command.ContextObjects != null && command.ContextObjects.Count > 0)
            {
                bool recycleTested;
                // Borrows a set only when the caller passed none, and returns only what it
                // borrowed; a set passed in stays with the caller.
                if (tested == null)
                {
                    recycleTested = true;
                    tested = GetFreshSendTests();
                }
                else
                {
                    recycleTested = false;
                }

                foreach (var ctxObj in command.ContextObjects)
                {
                    if (ctxObj != null)
                        ctxObj.SendTo(this, tested);
                }

                if (recycleTested)
                    RecycleSendTests(tested);
            }
            #endregion

            // Context objects go first, then the command frame.
            base.Send(command);
        }

        public override void Send(ISbNetCommand command)
        {
            #region Send Context Objects
            if (command.ContextObjects != null && command.ContextObjects.Count > 0)
            {
                var tested = GetFreshSendTests();
                foreach (var ctxObj in command.ContextObjects)
                {
                    if (ctxObj != null)
                        ctxObj.SendTo(this, tested);
                }
                RecycleSendTests(tested);
            }
            #endregion

            base.Send(command);
        }

        public void Send(IEnumerable<ISbNetSendable> objs)
        {
            var tested = GetFreshSendTests();
            foreach (var ctxObj in objs)
            {
                ctxObj.SendTo(this, tested);
            }
            RecycleSendTests(tested);
        }

        public void Send(ISbNetSendable obj1)
        {
            var tested = GetFreshSendTests();
            obj1.SendTo(this, tested);
            RecycleSendTests(tested);
        }

        public void Send(ISbNetSendable obj1, ISbNetSendable obj2)
        {
            var tested = GetFreshSendTests();
            obj1.SendTo(this, tested);
            obj2.SendTo(this, tested);
            RecycleSendTests(tested);
        }

        public void Send(ISbNetSendable obj1, ISbNetSendable obj2, ISbNetSendable obj3)
        {
            var tested = GetFreshSendTests();
            obj1.SendTo(this, tested);
            obj2.SendTo(this, tested);
            obj3.SendTo(this, tested);
            RecycleSendTests(tested);
        }

        public void Send(ISbNetSendable obj1, ISbNetSendable obj2, ISbNetSendable obj3, ISbNetSendable obj4)
        {
            var tested = GetFreshSendTests();
            obj1.SendTo(this, tested);
            obj2.SendTo(this, tested);
            obj3.SendTo(this, tested);
            obj4.SendTo(this, tested);
            RecycleSendTests(tested);
        }

        public void Send(ISbNetSendable obj1, ISbNetSendable obj2, ISbNetSendable obj3, ISbNetSendable obj4, ISbNetSendable obj5)
        {
            var tested = GetFreshSendTests();
            obj1.SendTo(this, tested);
            obj2.SendTo(this, tested);
            obj3.SendTo(this, tested);
            obj4.SendTo(this, tested);
            obj5.SendTo(this, tested);
            RecycleSendTests(tested);
        }

        /// <summary>
        /// Lends the one cached set and empties the slot, so a nested call made meanwhile gets a
        /// new set instead of sharing one in use.
        /// </summary>
        public HashSet<ISbNetSendable> GetFreshSendTests()
        {
            var set = _sendTestHash;
            if (set == null)
                return new HashSet<ISbNetSendable>();

            _sendTestHash = null;
            return set;
        }

        public void RecycleSendTests(HashSet<ISbNetSendable> value)
        {
            if (value == null) return;
            // Keeps only one spare. For example, with nested sends the inner set comes back first
            // and fills the slot, and the outer set returned later is dropped.
            if (_sendTestHash != null) return;

            value.Clear();
            _sendTestHash = value;
        }
    }
}
