/*
 * Turns each SbNetDisconnectReason into a short, readable description for showing to a user. It is
 * a single switch with one fixed string per named value. Any value the switch does not list falls
 * through to a default support message.
 */
namespace NUtility.Shared.Network
{
    public static class Extensions
    {
        public static string GetDescription(this SbNetDisconnectReason reason)
        {
            switch (reason)
            {
                case SbNetDisconnectReason.Shutdown:
                    return "Network Shutdown";

                case SbNetDisconnectReason.Logout:
                    return "Logged Out";

                case SbNetDisconnectReason.NewConnection:
                    return "New Network Connection";

                case SbNetDisconnectReason.NetworkError:
                    return "Network Error";

                case SbNetDisconnectReason.VersionMismatch:
                    // VersionMismatch is described to the user as an expired client version.
                    return "Expired Client Version";

                case SbNetDisconnectReason.NoPing:
                    return "No Ping";

                case SbNetDisconnectReason.UnexpectedPingBehavior:
                    return "Unexpected Ping Behavior";

                case SbNetDisconnectReason.ConnectionLost:
                    return "Network Connection Lost";

                case SbNetDisconnectReason.ConnectionFailed:
                    return "Network Connection Failed";

                case SbNetDisconnectReason.RemoteShutdown:
                    return "Remote Host Shutdown";

                case SbNetDisconnectReason.DataSendFailed:
                    return "Data Send Failed";

                case SbNetDisconnectReason.RequestError:
                    return "Network Request Error";

                case SbNetDisconnectReason.Disposed:
                    return "Disposed";

                case SbNetDisconnectReason.Banned:
                    return "Banned";

                case SbNetDisconnectReason.Inactive:
                    return "Client Inactive";

                case SbNetDisconnectReason.Flooding:
                    return "Client Flooding";

                case SbNetDisconnectReason.AuthFailed:
                    // AuthFailed gives a single message that covers both a wrong account name and
                    // a wrong password.
                    return "Invalid Account Name or Password";

                // Reached by any enum value without a case, including integers cast to the enum
                // that match no named member.
                default:
                    return "Error! Email help@support.example for help!";
            }
        }
    }
}
