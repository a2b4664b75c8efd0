/*
 * Opens a TCP connection on background threads with a time limit and reports the result through
 * callbacks. Connect builds the connector and starts a watcher thread. The watcher starts a second
 * thread that creates a TcpClient, waits for it up to the timeout, then aborts it. onSuccess runs
 * on the connecting thread with the connected socket. onFailed runs on the watcher thread when no
 * success was recorded by the end of the wait.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using NUtility.Shared.Logging;

namespace NUtility.Shared.Network
{
    public class TcpConnector
    {
        private readonly IBraratorLogger _logger;
        private readonly string _hostname;
        private readonly int _port;
        private readonly int _timeoutMS;
        private readonly Action<Socket, TcpConnector> _onSuccess;
        private readonly Action<TcpConnector> _onFailed;

        /// <summary>
        /// Written by the connecting thread and read by the watcher after the wait.
        /// </summary>
        private bool _success;

        /// <summary>
        /// Set false by whichever of the two threads finishes.
        /// </summary>
        public bool IsRunning { get; private set; }

        private TcpConnector(
            IBraratorLogger logger,
            Action<Socket, TcpConnector> onSuccess,
            Action<TcpConnector> onFailed,
            string hostname,
            int port,
            int timeoutMS = 8000)
        {
            _logger = logger;
            _hostname = hostname;
            _port = port;
            _timeoutMS = timeoutMS;
            _onSuccess = onSuccess;
            _onFailed = onFailed;
        }

        private void Start()
        {
            IsRunning = true;
            _logger.D(this, "Start", "Starting a TCP connection with timeout thread...");
            Thread thread = new Thread(this.ConnectWithTimeout)
            {
                IsBackground = true,
            };
            thread.Start();
        }

        private void ConnectWithTimeout()
        {
            try
            {
                try
                {
                    Thread connectThread = new Thread(this.ClientConnect);
                    connectThread.IsBackground = true;
                    connectThread.Start();
                    // Join returns when the connect finishes or after _timeoutMS, whichever comes
                    // first; with the default 8000, a stalled connect is given up after 8 s.
                    connectThread.Join(_timeoutMS);
                    // Exceptions from Abort are swallowed, so the failure check below still runs.
                    connectThread.Abort();
                }
                catch
                {
                }

                // A success recorded within the wait means onFailed is not called.
                if (_success) return;

                try
                {
                    // onFailed is optional, and its exceptions are logged, not rethrown.
                    if (_onFailed != null) _onFailed(this);
                }
                catch (Exception ex)
                {
                    _logger.E(this, "ConnectWithTimeout", ex, true);
                }
            }
            catch (Exception ex)
            {
                _logger.E(this, "ConnectWithTimeout", ex, true);
            }
            finally
            {
                IsRunning = false;
            }
        }

        private void ClientConnect()
        {
            _success = false;
            try
            {
                try
                {
                    _logger.D(this, "ClientConnect", "Creating TcpClient for " + _hostname + ":" + _port);
                    // This TcpClient constructor resolves the host and connects synchronously,
                    // throwing on failure; the catch below logs that.
                    var client = new System.Net.Sockets.TcpClient(_hostname, _port);
                    Socket socket = client.Client;

                    // Set before onSuccess runs, so the watcher sees success even if the callback
                    // is slow.
                    _success = socket != null && socket.Connected;
                    if (_success)
                    {
                        _logger.D(this, "ClientConnect", "...Connection success!");
                        try
                        {
                            // Exceptions from the callback are logged here, so they do not escape
                            // the thread.
                            _onSuccess(socket, this);
                        }
                        catch (Exception ex)
                        {
                            _logger.E(this, "ClientConnect", ex, true);
                        }
                    }
                    else
                    {
                        SocketHelper.Close(socket);
                        _logger.D(this, "ClientConnect", "Connection failed");
                    }
                }
                catch (Exception ex)
                {
                    _logger.E(this, "ClientConnect", ex, true);
                }
            }
            finally
            {
                IsRunning = false;
            }
        }

        public static TcpConnector Connect(
            IBraratorLogger logger,
            Action<Socket, TcpConnector> onSuccess,
            Action<TcpConnector> onFailed,
            string hostname,
            int port,
            int timeoutMS = 8000)
        {
            var ret = new TcpConnector(logger, onSuccess, onFailed, hostname, port, timeoutMS);
            ret.Start();
            return ret;
        }
    }
}
