using System;
using System.Collections.Generic;
using System.Net;
using NUtility.Shared.Logging;

namespace NUtility.Shared.Network
{
    /// <summary>
    /// Receives the name or address as given, together with the address it resolved to.
    /// </summary>
    public delegate void ResolveDnsCallback(string hostNameOrAddress, IPAddress address);

    #region ENUMS
    /// <summary>
    /// NULL is first, so it is the value of an unset field. Inserting members renumbers all later
    /// ones.
    /// </summary>
    public enum SbNetDisconnectReason
    {
        NULL,
        Shutdown,
        Logout,
        NewConnection,
        NetworkError,
        VersionMismatch,
        NoPing,
        UnexpectedPingBehavior,
        ConnectionLost,
        ConnectionFailed,
        RemoteShutdown,
        DataSendFailed,
        RequestError,
        Disposed,
        Banned,
        Inactive,
        Flooding,
        AuthFailed,
    }
    #endregion

    public interface ISbNetSession : IDisposable
    {

        /// <summary>
        /// Returns the current ping or the SbServerSession. If we have not received a ping recently returns a negative value.
        /// </summary>
        int Ping { get; }

        /// <summary>
        /// Returns true if the socket is connected.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// The remote socket's endpoint.
        /// </summary>
        string RemoteIdentity { get; }

        /// <summary>
        /// Each session exposes its own crypto provider.
        /// </summary>
        INCryptProvider NCrypt { get; }

        bool IsServer { get; }

        bool SetDelayedDisconnect { get; set; }
        /// <summary>
        /// Disconnects the connection with specified reason.
        /// </summary>
        void Disconnect(SbNetDisconnectReason reason);

        /// <summary>
        /// Send raw binary data. Data will be dispatched in the same order sent.
        /// </summary>
        void Send(IBinaryBuffer data);

        /// <summary>
        /// The set is passed through nested sends; ISbNetSendable.SendTo takes the same kind of
        /// set.
        /// </summary>
        void Send(ISbNetCommand command, HashSet<ISbNetSendable> tested);

        void Send(ISbNetCommand command);

        /// <summary>
        /// Sends byte data.
        /// </summary>
        void Send(byte[] data);

        /// <summary>
        /// Sends byte data.
        /// </summary>
        void Send(byte[] data, int length);

        void Shutdown();
    }

    /// <summary>
    /// Combines a session with the receiver overloads and per-client memory of sent objects.
    /// </summary>
    public interface ISbServerSession : ISbNetSession, IDisposable, ISbNetReceiver
    {
        int Id { get; }
        bool StaffMember { get; }
        /// <summary>
        /// Gets or sets a hashset that contains objects that have recently been sent to the client.
        /// </summary>
        /// <returns></returns>
        HashSet<ISbNetSendable> GetFreshSendTests();
        void RecycleSendTests(HashSet<ISbNetSendable> value);

        /// <summary>
        /// Updates the hashtable providing the LastChangedId of an object is higher than the last value contained in the cache. Returns true if the value was updated.
        /// </summary>
        bool TrySetMemory(ISbNetSendable obj, int lastChangeId);
        /// <summary>
        /// IsKnown, Forget and TrySetMemory all work on the same per-session memory.
        /// </summary>
        bool IsKnown(ISbNetSendable obj);
        bool Forget(ISbNetSendable obj);
        bool IsOwner(object obj);
    }

    /// <summary>
    /// Fixed overloads for one to five objects mean small sends need no collection; more go through
    /// the enumerable.
    /// </summary>
    public interface ISbNetReceiver
    {
        #region SEND
        void Send(IEnumerable<ISbNetSendable> objs);
        void Send(ISbNetSendable obj1);
        void Send(ISbNetSendable obj1, ISbNetSendable obj2);
        void Send(ISbNetSendable obj1, ISbNetSendable obj2, ISbNetSendable obj3);
        void Send(ISbNetSendable obj1, ISbNetSendable obj2, ISbNetSendable obj3, ISbNetSendable obj4);
        void Send(ISbNetSendable obj1, ISbNetSendable obj2, ISbNetSendable obj3, ISbNetSendable obj4, ISbNetSendable obj5);
        #endregion
    }

    /// <summary>
    /// Extends ISbMutable so LastChangedId can be compared by TrySetMemory.
    /// </summary>
    public interface ISbNetSendable : ISbMutable
    {
        /// <summary>
        /// Informs all serverside connections that this object needs to be sent to the client.
        /// </summary>
        void SendTo(IEnumerable<ISbServerSession> sessions);

        /// <summary>
        /// If the Session is connected and this object also needs to be sent to that client.
        /// </summary>
        void SendTo(ISbServerSession session);

        void SendTo(ISbServerSession session, HashSet<ISbNetSendable> tested);
    }

    public interface ISbSerializable
    {
        /// <summary>
        /// Deserialize must read fields in the same order Serialize wrote them.
        /// </summary>
        void Serialize(IBinaryBuffer data);
        void Deserialize(IBinaryBuffer data);
    }
}
