/*
 * Wraps a connected socket in a framed, ping-monitored session. Every frame starts with a two-byte
 * little-endian length. OnReceive reassembles frames from socket reads, handles ping and shutdown
 * frames itself, takes the client's first other frame as a 16-byte IV, and passes later frames to
 * OnData. InternalSend and OnSend keep one SocketAsyncEventArgs in flight and queue further sends
 * in order. The server creates and sends the IV and pings every 7 s; either side disconnects after
 * 29 s without an accepted ping.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Timers;
using NUtility.Shared.Logging;

namespace NUtility.Shared.Network
{
    public abstract class SbNetSession : SbHashedObject, ISbNetSession
    {
        public const byte PING_BYTE = 255;

        private const int DefaultBufferSize = 5120;
        private const int MaxBufferSize = 102400;
        private const byte SHUTDOWN_BYTE = 254;
        private const int PING_TIME_MS = 7000;
        private const int PING_TIMEOUT_MS = 29000;
        private const int MaxQueuedSendPoolSize = 1000;

        /// <summary>
        /// A complete frame: length 1 followed by SHUTDOWN_BYTE, sent without any further header.
        /// </summary>
        private static readonly byte[] _shutdownBuffer = new byte[] { 1, 0, 254 };

        /// <summary>
        /// Guards _sendArgs, _sendQueue and _queuedSendPool.
        /// </summary>
        private readonly object _sendLock = new object();
        private readonly Queue<QueuedSend> _sendQueue = new Queue<QueuedSend>();
        private readonly Stack<QueuedSend> _queuedSendPool = new Stack<QueuedSend>();
        /// <summary>
        /// Reusable ping frame: length 5, PING_BYTE, then the 4-byte little-endian value that
        /// SendPing fills in.
        /// </summary>
        private readonly byte[] _sendPingBuffer = new byte[7] { 5, 0, 255, 0, 0, 0, 0 };

        private readonly IBraratorLogger _logger;
        private readonly Socket _socket;
        private readonly bool _sendHeaders;
        private readonly SocketAsyncEventArgs _recArgs;
        private readonly int _maxCommandSize;
        private readonly bool _isServer;
        private readonly string _remoteIdentity;
        private readonly Timer _pingTimer;
        private readonly NCryptProvider _nCrypt;

        /// <summary>
        /// _recBuffer holds the bytes from _readIndex up to _writeIndex that are not yet parsed;
        /// _readIndex is back at 0 when each OnReceive pass ends.
        /// </summary>
        private int _readIndex;
        private int _writeIndex;
        private bool _disconnected;
        /// <summary>
        /// Null while a send is in flight; the idle args are parked here between sends.
        /// </summary>
        private SocketAsyncEventArgs _sendArgs;
        private byte[] _recBuffer = new byte[5120];
        private bool _hasIV;
        /// <summary>
        /// Last measured round trip in ms, or -1 while a ping is outstanding.
        /// </summary>
        private int _ping = -1;
        private int _slaveLastPingValue = int.MinValue;
        private int _slaveLastPingEchoTime = Environment.TickCount;
        private int _masterLastPingSent = Environment.TickCount;
        /// <summary>
        /// Tick of the last accepted ping; HasPingTimedOut measures from here.
        /// </summary>
        private int _lastPingCommunicationTime = Environment.TickCount;

        protected abstract void OnDisconnect(SbNetDisconnectReason reason);
        protected abstract void OnData(byte[] data);
        protected abstract void OnConnectionSuccess();

        public int Ping { get { return _ping; } }
        /// <summary>
        /// Requires the IV, so a client cannot send until the server's IV has arrived.
        /// </summary>
        public bool IsConnected { get { return _hasIV && !_disconnected && _socket.Connected; } }
        public bool IsSocketConnected { get { return !_disconnected && _socket.Connected; } }
        public bool IsConnectionPending { get { return this.IsSocketConnected && !_hasIV; } }
        public string RemoteIdentity { get { return _remoteIdentity; } }
        public INCryptProvider NCrypt { get { return _nCrypt; } }
        public bool IsServer { get { return _isServer; } }
        public bool SetDelayedDisconnect { get; set; }

        private bool HasPingTimedOut
        {
            get { return Environment.TickCount - _lastPingCommunicationTime >= PING_TIMEOUT_MS; }
        }

        protected SbNetSession(
            IBraratorLogger logger,
            System.Net.Sockets.Socket socket,
            bool sendHeaders,
            bool isServer,
            int maxCommandSize = 40960)
        {
            // Accepts 1 to 65534, so every frame length fits the two-byte header.
            if (maxCommandSize < 1 || maxCommandSize >= System.UInt16.MaxValue)
                throw new ArgumentOutOfRangeException("maxCommandSize must be < " + System.Int16.MaxValue);
            if (socket == null || !socket.Connected) throw new ArgumentException("Socket not connected");

            _logger = logger;
            _socket = socket;

            _sendHeaders = sendHeaders;
            _maxCommandSize = maxCommandSize;
            _isServer = isServer;
            _remoteIdentity = _socket.RemoteEndPoint.ToString();

            var serializer = new NBinarySerializer();
            // Each session has its own provider; its IV is set below on the server, and on the
            // client when the first data frame arrives.
            _nCrypt = new NCryptProvider(serializer, "<ENCRYPTION_KEY>");

            // Send
            _sendArgs = new SocketAsyncEventArgs();
            _sendArgs.Completed += OnSend;

            // Receive
            _recArgs = new SocketAsyncEventArgs();
            // Each receive reads up to 1024 bytes here, and OnReceive then copies them into
            // _recBuffer.
            _recArgs.SetBuffer(new byte[1024], 0, 1024);
            _recArgs.Completed += OnReceive;
            // A synchronous completion does not raise Completed, so it is handled directly.
            if (!_socket.ReceiveAsync(_recArgs))
            {
                OnReceive(null, _recArgs);
            }

            // Ping
            _pingTimer = new Timer() { Interval = PING_TIME_MS };
            // The server sends pings; the client only echoes them and checks for the timeout.
            if (_isServer)
                _pingTimer.Elapsed += MasterPingTimerElapsed;
            else
                _pingTimer.Elapsed += SlavePingTimerElapsed;
            _pingTimer.Start();

            // Send IV
            if (_isServer)
            {
                // Set before sending, because InternalSend disconnects while IsConnected is false.
                _hasIV = true;
                var iv = new byte[16];
                using (var rng = new RNGCryptoServiceProvider())
                {
                    rng.GetBytes(iv);
                }
                _nCrypt.IV = iv;
                _logger.I(this, "SbNetSession", "Sending IV to " + _remoteIdentity);
                // Sent with its own header whatever _sendHeaders says, so the client receives a
                // 16-byte frame.
                SendWithHeader(iv);
                MasterSendPing();
            }
            else
            {
                _logger.I(this, "SbNetSession", "Waiting for IV from " + _remoteIdentity);
            }
        }

        public void Dispose()
        {
            Disconnect(SbNetDisconnectReason.Disposed);
        }

        public void Disconnect(SbNetDisconnectReason reason)
        {
            // Repeat calls do nothing, so cleanup and OnDisconnect run once per session.
            if (_disconnected) return;
            _disconnected = true;

            try
            {
                // Both handlers are removed because only one of them was attached, depending on
                // the side.
                _pingTimer.Elapsed -= MasterPingTimerElapsed;
                _pingTimer.Elapsed -= SlavePingTimerElapsed;
                _pingTimer.Stop();
            }
            catch
            {
            }

            SocketHelper.Close(_socket);

            try
            {
                _recArgs.Dispose();
            }
            catch
            {
            }

            try
            {
                SocketAsyncEventArgs args;
                // Taking _sendArgs out under the lock makes a racing InternalSend queue its data
                // instead of using args about to be disposed.
                lock (_sendLock)
                {
                    args = _sendArgs;
                    _sendArgs = null;
                    _sendQueue.Clear();
                    _queuedSendPool.Clear();
                }
                if (args != null) args.Dispose();
            }
            catch
            {
            }

            _logger.I(this, "Disconnect", "Disconnected " + _remoteIdentity + " (" + reason + ")");
            this.OnDisconnect(reason);
        }

        public void Send(IBinaryBuffer data)
        {
            this.Send(data.Array, data.DataLength);
        }

        public virtual void Send(ISbNetCommand command, HashSet<ISbNetSendable> tested)
        {
            // This base version ignores tested; SbServerSession overrides it to send context
            // objects first.
            Send(command);
        }

        public virtual void Send(ISbNetCommand command)
        {
            command.SendTo(this);
        }

        public void Send(byte[] data)
        {
            this.Send(data, data.Length);
        }

        public void SendWithHeader(byte[] data)
        {
            this.SendWithHeader(data, data.Length);
        }

        public void SendWithHeader(byte[] data, int length)
        {
            // Prefixes the little-endian length. For example, 300 bytes give header bytes 44 and
            // 1, since 300 = 1 * 256 + 44.
            byte[] allData = new byte[length + 2];
            Buffer.BlockCopy(data, 0, allData, 2, length);
            allData[0] = (byte)(length);
            allData[1] = (byte)(length >> 8);
            InternalSend(allData, allData.Length);
        }

        public void Send(byte[] data, int length)
        {
            // Without headers, the bytes go out as they are and must already carry the two-byte
            // length the receiver parses, as SbNetCommand frames do.
            if(_sendHeaders)
            {
                this.SendWithHeader(data, length);
                return;
            }

            InternalSend(data, length);
        }

        public void Shutdown()
        {
            _logger.I(this, "Shutdown", "Requesting Shutdown (" + _remoteIdentity + ")...");
            // Goes straight to InternalSend because the buffer already carries its header.
            InternalSend(_shutdownBuffer, _shutdownBuffer.Length);
        }

        private void OnReceive(object sender, SocketAsyncEventArgs args)
        {
            try
            {
                if (_disconnected) return;

                int count = args.BytesTransferred;
                if (count > 0 && args.SocketError == SocketError.Success)
                {
                    #region ParseBytes
                    // Grows so the new bytes fit. For example, length 5120 with _writeIndex 4600
                    // and 1024 new bytes gives 7168. Copying only up to _writeIndex is enough
                    // because _readIndex is 0 here.
                    if (count + _writeIndex >= _recBuffer.Length)
                    {
                        int newBufferLength = _recBuffer.Length + count + 1024;
                        byte[] newBuffer = new byte[newBufferLength];
                        Buffer.BlockCopy(_recBuffer, 0, newBuffer, 0, _writeIndex);
                        _recBuffer = newBuffer;
                    }
                    Buffer.BlockCopy(args.Buffer, 0, _recBuffer, _writeIndex, count);
                    _writeIndex += count;
                    int bytesAvailable = _writeIndex - _readIndex;

                    // Three bytes is the smallest complete frame: two length bytes plus at least
                    // one body byte.
                    while (bytesAvailable >= 3)
                    {
                        int commandLength = _recBuffer[_readIndex + 0] | (_recBuffer[_readIndex + 1] << 8);
                        // A zero or oversize length leaves no way to find the next frame, so it
                        // throws and the catch disconnects with NetworkError.
                        if (commandLength <= 0 || commandLength > _maxCommandSize) throw new Exception("Bad Command Length: " + commandLength + " bytes");
                        // Incomplete frame: stop and keep its bytes until more arrive.
                        if (commandLength + 2 > bytesAvailable) break;

                        // The ping handlers read the value at _readIndex + 3 to + 6, so they must
                        // run before _readIndex advances.
                        if (commandLength == 5 && _recBuffer[_readIndex + 2] == PING_BYTE)
                        {
                            if (_isServer)
                                MasterGotPing();
                            else
                                SlaveGotPing();
                        }
                        else if (commandLength == 1 && _recBuffer[_readIndex + 2] == SHUTDOWN_BYTE)
                        {
                            this.Disconnect(SbNetDisconnectReason.RemoteShutdown);
                            args.Dispose();
                            return;
                        }
                        else
                        {
                            // Got data
                            byte[] data = new byte[commandLength];
                            Buffer.BlockCopy(_recBuffer, _readIndex + 2, data, 0, data.Length);

                            // Before the IV arrives, the first data frame must be the 16-byte IV;
                            // anything else ends the session through the catch.
                            if (_hasIV)
                            {
                                this.OnData(data);
                            }
                            else
                            {
                                if (data.Length != 16) throw new Exception("Unexpected IV Length");
                                _nCrypt.IV = data;
                                _hasIV = true;
                                _logger.I(this, "OnReceive", "Got IV from " + _remoteIdentity);
                                this.OnConnectionSuccess();
                            }
                        }

                        _readIndex += commandLength + 2;
                        bytesAvailable = _writeIndex - _readIndex;
                    }

                    // All bytes consumed: restart at 0, and shrink a buffer grown past 100 KB back
                    // to 5 KB.
                    if (bytesAvailable <= 0)
                    {
                        _readIndex = 0;
                        _writeIndex = 0;

                        if (_recBuffer.Length > MaxBufferSize)
                            _recBuffer = new byte[DefaultBufferSize];
                    }
                    else if (_readIndex > 0)
                    {
                        // Moves a partial frame to the front, so the next read appends after it
                        // and _readIndex starts at 0.
                        Buffer.BlockCopy(_recBuffer, _readIndex, _recBuffer, 0, bytesAvailable);
                        _writeIndex -= _readIndex;
                        _readIndex = 0;
                    }

                    // Re-arms the receive; a synchronous completion recurses into OnReceive.
                    if (!_socket.ReceiveAsync(args)) OnReceive(null, args);
                    #endregion
                }
                else
                {
                    #region ConnectionLost
                    // Zero bytes or a socket error means the peer closed the connection or the
                    // link failed.
                    Disconnect(SbNetDisconnectReason.ConnectionLost);
                    args.Dispose();
                    #endregion
                }
            }
            catch (ObjectDisposedException) { }
            catch (Exception ex)
            {
                _logger.E(this, "OnReceive", ex, false);
                Disconnect(SbNetDisconnectReason.NetworkError);
            }
        }

        private void InternalSend(byte[] data, int length)
        {
            // Any send before the IV or after a disconnect ends the session.
            if (!IsConnected)
            {
                Disconnect(SbNetDisconnectReason.DataSendFailed);
                return;
            }

            SocketAsyncEventArgs args = null;
            try
            {
                QueuedSend queue;
                // Only one send may be outstanding. The caller that takes the idle args sends now;
                // other callers queue their array, which is held by reference, not copied.
                lock (_sendLock)
                {
                    args = _sendArgs;
                    if (args != null)
                    {
                        _sendArgs = null;
                    }
                    else
                    {
                        // QueuedSend wrappers come from a pool that OnSend refills.
                        queue = _queuedSendPool.Count > 0 ? _queuedSendPool.Pop() : new QueuedSend();
                        queue.Data = data;
                        queue.Length = length;
                        _sendQueue.Enqueue(queue);
                    }
                }

                if (args != null)
                {
                    args.SetBuffer(data, 0, length);
                    // A false return means the send finished synchronously and Completed will not
                    // fire.
                    if (!_socket.SendAsync(args))
                        this.OnSend(null, args);
                }
            }
            catch (ObjectDisposedException) { }
            catch (Exception ex)
            {
                _logger.E(this, "Send", ex, false);
                Disconnect(SbNetDisconnectReason.NetworkError);
                if (args != null)
                    args.Dispose();
            }
        }

        private void OnSend(object sender, SocketAsyncEventArgs args)
        {
            try
            {
                if (IsConnected && args.SocketError == SocketError.Success)
                {
                    // UserToken is the QueuedSend just sent, or null for a send started directly
                    // by InternalSend.
                    QueuedSend origLast = args.UserToken as QueuedSend;
                    args.UserToken = null;

                    QueuedSend queue;
                    lock (_sendLock)
                    {
                        if (origLast != null)
                        {
                            origLast.Data = null;
                            // The pool is capped at 1000 wrappers.
                            if (_queuedSendPool.Count < MaxQueuedSendPoolSize)
                                _queuedSendPool.Push(origLast);
                        }

                        // Nothing waiting: park the args so the next InternalSend can send at
                        // once.
                        if (_sendQueue.Count == 0)
                        {
                            _sendArgs = args;
                            return;
                        }
                        queue = _sendQueue.Dequeue();
                    }

                    // Track this entry so it goes back to the pool when the send completes.
                    args.UserToken = queue;
                    args.SetBuffer(queue.Data, 0, queue.Length);
                    if (!_socket.SendAsync(args))
                        this.OnSend(null, args);
                }
                else
                {
                    Disconnect(SbNetDisconnectReason.DataSendFailed);
                    args.Dispose();
                }
            }
            catch (ObjectDisposedException) { }
            catch (Exception ex)
            {
                _logger.E(this, "OnSend", ex, false);
                Disconnect(SbNetDisconnectReason.NetworkError);
                args.Dispose();
            }
        }

        private void SendPing(int value)
        {
            // Writes the value little-endian after the length bytes and PING_BYTE.
            _sendPingBuffer[3] = (byte)(value);
            _sendPingBuffer[4] = (byte)(value >> 8);
            _sendPingBuffer[5] = (byte)(value >> 16);
            _sendPingBuffer[6] = (byte)(value >> 24);
            InternalSend(_sendPingBuffer, 7);
        }

        private void SlaveGotPing()
        {
            // While SetDelayedDisconnect is set, pings are ignored, so _lastPingCommunicationTime
            // stops advancing and the timer disconnects with NoPing within roughly 29 to 36 s.
            if (SetDelayedDisconnect) return;

            int pingValue = _recBuffer[_readIndex + 3] | (_recBuffer[_readIndex + 4] << 8) | (_recBuffer[_readIndex + 5] << 16) | (_recBuffer[_readIndex + 6] << 24);
            _lastPingCommunicationTime = Environment.TickCount;

            // A new value is the server's first ping, so it is echoed and timing starts. The same
            // value again is the server's reply to that echo, so the gap is the client's round
            // trip. For example, echoed at 2020 and answered at 2060 gives 40.
            if (_slaveLastPingValue != pingValue)
            {
                _ping = -1;
                _slaveLastPingValue = pingValue;
                _slaveLastPingEchoTime = _lastPingCommunicationTime;
                SendPing(pingValue);
            }
            else
            {
                _ping = _lastPingCommunicationTime - _slaveLastPingEchoTime;
            }
        }

        private void MasterGotPing()
        {
            if (SetDelayedDisconnect) return;

            int pingValue = _recBuffer[_readIndex + 3] | (_recBuffer[_readIndex + 4] << 8) | (_recBuffer[_readIndex + 5] << 16) | (_recBuffer[_readIndex + 6] << 24);

            // Only the echo of the latest ping counts; stale echoes neither refresh the timeout
            // nor set Ping. For example, sent at tick 1000 and echoed back at 1040 gives 40. The
            // value is then sent back so the client can measure too.
            if (pingValue == _masterLastPingSent)
            {
                _lastPingCommunicationTime = Environment.TickCount;
                _ping = _lastPingCommunicationTime - pingValue;
                SendPing(pingValue);
            }
        }

        /// <summary>
        /// Uses the current tick as the ping value, so subtracting it from the tick when the echo
        /// arrives gives the round trip.
        /// </summary>
        private void MasterSendPing()
        {
            _ping = -1;
            _masterLastPingSent = Environment.TickCount;
            SendPing(_masterLastPingSent);
        }

        private void MasterPingTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Disconnects when the connection is down or no accepted echo came within 29 s;
            // otherwise pings again unless a delayed disconnect is pending.
            if (!IsConnected || this.HasPingTimedOut)
            {
                Disconnect(SbNetDisconnectReason.NoPing);
            }
            else if (!SetDelayedDisconnect)
            {
                MasterSendPing();
            }
        }

        private void SlavePingTimerElapsed(object sender, ElapsedEventArgs e)
        {
            if (!IsConnected || this.HasPingTimedOut)
                Disconnect(SbNetDisconnectReason.NoPing);
        }

        /// <summary>
        /// Pooled wrapper for a send waiting behind the one in flight.
        /// </summary>
        private class QueuedSend
        {
            public byte[] Data;
            public int Length;
        }
    }
}
