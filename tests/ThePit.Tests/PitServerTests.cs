using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NUtility.Shared;
using NUtility.Shared.Logging;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using Xunit;

namespace ThePit.Tests
{
    public class PitServerTests : IClassFixture<PitServerProcess>
    {
        class Ui : IPitConsumer
        {
            public readonly List<GameEventArgs> Events = new List<GameEventArgs>();
            public void FireEvent(GameEventArgs e) { Events.Add(e); }
            public T Get<T>() where T : GameEventArgs { return Events.OfType<T>().FirstOrDefault(); }
        }

        readonly PitServerProcess _server;

        public PitServerTests(PitServerProcess server)
        {
            _server = server;
        }

        /// <summary>
        /// Runs the client's frames until the condition holds, for at most 10 seconds.
        /// </summary>
        internal static bool Pump(PitClient client, Func<bool> condition)
        {
            for (var until = DateTime.UtcNow.AddSeconds(10); DateTime.UtcNow < until; Thread.Sleep(10))
            {
                client?.OnUpdate();
                if (condition()) return true;
            }
            return false;
        }

        PitClient Connect(Ui ui)
        {
            var client = new PitClient(new BraratorNullLogger(), ui, "127.0.0.1", _server.Port);
            Assert.True(Pump(client, () => ui.Get<ConnectionSuccessEventArgs>() != null), "no connection");
            return client;
        }

        PitClient CreateAndLogin(Ui ui, string name, string password, string loginPassword)
        {
            var client = Connect(ui);
            client.DoCreateAccount(name, password, name + "@example.com", "device", "test");
            Assert.True(Pump(client, () => ui.Get<AuthSuccessEventArgs>() != null), "account not created");
            client.DoLogin(name, loginPassword, "device", "test");
            Pump(client, () => ui.Get<LoginSuccessEventArgs>() != null || ui.Get<AuthFailedEventArgs>() != null);
            return client;
        }

        [Fact]
        public void NewAccountLogsInWithItsPlayerFighterAndWeapon()
        {
            var ui = new Ui();
            var client = CreateAndLogin(ui, "alice", "secret1", "secret1");

            Assert.NotNull(ui.Get<LoginSuccessEventArgs>());
            Assert.Equal("alice", client.MyPlayer.Name);
            Assert.False(client.MyPlayer.SuperUser);
            Assert.Equal(3, client.MyPlayer.Fighters.Count);
            Assert.Single(client.MyPlayer.Items.Values);
            Assert.True(_server.HasLine("- AccountCreateRequest ServerNetworkVersion=59 Blob=byte["));
            Assert.True(_server.HasLine("- AccountLoginRequest ServerNetworkVersion=59 Blob=byte["));

            client.DoChat(ChatFilterType.World, "hello all");
            Assert.True(Pump(client, () => ui.Get<ShowChatEventArgs>() != null), "no chat line back");
            Assert.True(_server.HasLine("alice ChatRequest Channel=World Text=hello all"));
            client.Disconnect(NUtility.Shared.Network.SbNetDisconnectReason.Shutdown);
        }

        [Fact]
        public void SuperAccountIsSuperUser()
        {
            var ui = new Ui();
            var client = CreateAndLogin(ui, "boss", "secret1", "secret1");

            Assert.True(client.MyPlayer.SuperUser);
            client.Disconnect(NUtility.Shared.Network.SbNetDisconnectReason.Shutdown);
        }

        [Fact]
        public void WrongPasswordEndsInAuthFailed()
        {
            var ui = new Ui();
            var client = CreateAndLogin(ui, "bob", "secret1", "wrong22");

            Assert.Contains("password", ui.Get<AuthFailedEventArgs>().Message);
            Assert.Null(ui.Get<LoginSuccessEventArgs>());
            Assert.Null(client.MyPlayer);
            client.Disconnect(NUtility.Shared.Network.SbNetDisconnectReason.Shutdown);
        }

        [Fact]
        public void NameTheClientRejectsIsRefused()
        {
            // The client's gate (004 ClientManager.NewAccount) checks this before DoCreateAccount,
            // so such a name is never sent.
            const string name = "no spaces!";
            Assert.False(RegexHelper.IsValidBraratorAccount(name));

            // Sent anyway, the stand-in refuses it by the same rule.
            var ui = new Ui();
            var client = Connect(ui);
            client.DoCreateAccount(name, "secret1", "x@example.com", "device", "test");
            Assert.True(Pump(client, () => ui.Get<AuthFailedEventArgs>() != null), "no answer");
            Assert.Null(ui.Get<AuthSuccessEventArgs>());
            client.Disconnect(NUtility.Shared.Network.SbNetDisconnectReason.Shutdown);
        }
    }
}
