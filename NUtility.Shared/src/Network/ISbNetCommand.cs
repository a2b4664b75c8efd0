/*
 * Serializable network command that holds a set of context objects and can send itself to a
 * session.
 */
using System.Collections.Generic;

namespace NUtility.Shared.Network
{
    public interface ISbNetCommand : ISbSerializable
    {
        HashSet<ISbNetSendable> ContextObjects { get; }
        void SendTo(ISbNetSession session);
    }
}
