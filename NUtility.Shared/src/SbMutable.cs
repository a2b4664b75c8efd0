/*
 * Base for objects that count their changes: each OnChanged call raises LastChangedId, which
 * sessions compare to decide whether to resend; the counter is not serialized.
 */
using System;

namespace NUtility.Shared
{
    [Serializable]
    public abstract class SbMutable : SbHashedObject, ISbMutable
    {
        [NonSerialized]
        private int _lastChangedId;

        public int LastChangedId
        {
            get { return _lastChangedId; }
        }

        protected virtual void OnChanged()
        {
            _lastChangedId++;
        }

        public override string ToString()
        {
            return this.GetType().Name;
        }
    }
}
