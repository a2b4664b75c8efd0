/*
 * Closes a socket as far as possible: ignores null, shuts down both directions, then closes,
 * swallowing errors from each step so a failed shutdown still closes.
 */
using System.Net.Sockets;

namespace NUtility.Shared
{
    public static class SocketHelper
    {
        public static void Close(System.Net.Sockets.Socket socket)
        {
            if (socket == null) return;
            try
            {
                socket.Shutdown(SocketShutdown.Both);
            }
            catch
            {

            }
            try
            {
                socket.Close();
            }
            catch
            {
                
            }
        }
    }
}
