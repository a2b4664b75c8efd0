/*
 * Base for change-tracked objects that are pushed to a server session only when that session has
 * not yet seen their current change id. Each send runs PreSendTo, then the object's own command,
 * then PostSendTo. All three share a tested set that stops any object from being visited twice in
 * one pass, even when objects refer to each other in a cycle.
 */
using System.Collections.Generic;

namespace NUtility.Shared.Network
{
    public abstract class SbNetSendable : SbMutable, ISbNetSendable
    {
        /// <summary>
        /// Command built lazily from the current state; OnChanged clears it so the next send
        /// rebuilds it.
        /// </summary>
        [System.NonSerialized]
        private ISbNetCommand _cache;

        protected abstract void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested);
        protected abstract void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested);
        protected abstract ISbNetCommand GetNetCommand();

        public void SendTo(IEnumerable<ISbServerSession> sessions)
        {
            foreach (var session in sessions)
            {
                var tested = session.GetFreshSendTests();
                SendTo(session, tested);
                session.RecycleSendTests(tested);
            }
        }

        public void SendTo(ISbServerSession session)
        {
            var tested = session.GetFreshSendTests();
            SendTo(session, tested);
            session.RecycleSendTests(tested);
        }

        public void SendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            if (!tested.Add(this)) return;
            this.PreSendTo(session, tested);
            // For example, once the object is sent at change id 3, it is skipped until OnChanged
            // raises the id to 4.
            if(session.TrySetMemory(this, this.LastChangedId))
            {
                if (_cache == null) _cache = this.GetNetCommand();
                session.Send(_cache);
            }
            this.PostSendTo(session, tested);
        }

        protected override void OnChanged()
        {
            base.OnChanged();
            _cache = null;
        }
    }
}
