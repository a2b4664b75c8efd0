/*
 * Base for typed network commands that serialize once into a length-prefixed frame, keep that
 * frame for reuse across sessions, and are pooled by type byte after use. Create reads the type
 * byte, reuses a pooled instance or asks the factory for one, then deserializes into it. Recycle
 * drops the cached frame and returns the instance to its type's pool.
 */
using System.Collections.Generic;

namespace NUtility.Shared.Network
{
    public abstract class SbNetCommand : ISbNetCommand
    {
        /// <summary>
        /// Per-type pool limit; a recycled command beyond this count is simply not kept.
        /// </summary>
        public static int COMMAND_POOL_CAPACITY = 64;

        private static readonly Stack<SbNetCommand>[] _pool;

        public IBinaryBuffer Cache;

        public abstract byte TypeIdentityByte { get; }

        protected abstract int GetCacheBufferSize();

        public virtual HashSet<ISbNetSendable> ContextObjects
        {
            get { return null; }
        }

        static SbNetCommand()
        {
            // One stack per possible byte value, so any TypeIdentityByte indexes a valid pool.
            _pool = new Stack<SbNetCommand>[256];
            for (int i = 0; i < _pool.Length; i++) _pool[i] = new Stack<SbNetCommand>();
        }

        public void Recycle()
        {
            this.Cache = null;
            var stack = _pool[this.TypeIdentityByte];
            lock (stack)
            {
                if (stack.Count < COMMAND_POOL_CAPACITY)
                    stack.Push(this);
            }
        }

        public void SendTo(ISbNetSession session)
        {
            if (this.Cache == null)
            {
                // Frame layout is two little-endian length bytes, the type byte, then the payload,
                // and the length excludes the two header bytes. For example, a 4-byte payload
                // gives DataLength 7 and a length of 5.
                byte[] data = new byte[this.GetCacheBufferSize() + 3];
                var buffer = new BinaryBuffer(data);
                buffer.SetIndex(2);
                buffer.Write(this.TypeIdentityByte);
                this.Serialize(buffer);
                int packetLength = buffer.DataLength - 2;
                data[0] = (byte)(packetLength);
                data[1] = (byte)(packetLength >> 8);
                this.Cache = buffer;
            }

            session.Send(this.Cache);
        }

        public abstract void Serialize(IBinaryBuffer data);
        public abstract void Deserialize(IBinaryBuffer data);

        public static SbNetCommand Create(ISbCommandFactory factory, IBinaryBuffer data)
        {
            SbNetCommand command;
            byte type = data.GetByte();
            var stack = _pool[type];

            lock (stack)
            {
                // A pooled command keeps its old field values until Deserialize overwrites them.
                command = stack.Count > 0 ? stack.Pop() : null;
            }
            if (command == null)
                command = factory.Create(type);

            command.Deserialize(data);
            return command;
        }
    }
}
