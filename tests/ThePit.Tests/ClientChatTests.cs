using System;
using System.Linq;
using ThePit.Logic;
using ThePit.Logic.Events;
using Brarator.Unity;
using UnityEngine;
using Xunit;

namespace ThePit.Tests
{
    // One collection ("Engine"): the engine stand-in and MessageManager are static and not thread-safe.
    [Collection("Engine")]
    public class ClientChatTests
    {
        static ShowChatEventArgs Chat(ChatFilterType channel, string text)
        {
            return new ShowChatEventArgs(channel, text, null, null, DateTime.UtcNow);
        }

        [Fact]
        public void DireChatManagerKeepsLinesByChannelAndFiltersThemAsTheChatPanelAsks()
        {
            new GameObject("client").AddComponent<ClientManager>();
            var manager = new GameObject("chat").AddComponent<DireChatManager>();
            var guild = Chat(ChatFilterType.Guild, "guild line");
            MessageManager.Publish(guild);
            var world = Enumerable.Range(0, 101).Select(i => Chat(ChatFilterType.World, "world " + i)).ToArray();
            foreach (var e in world)
                MessageManager.Publish(e);
            manager.Update();

            var filters = new ChatFilters();
            filters.FilterWorld();
            // Newest first, as many as asked for.
            Assert.Equal(world.Reverse().Take(40), DireChatManager.GetLastEvents(filters, 40).Select(o => o.Args));

            filters.FilterGuild();
            Assert.Equal(new GameEventArgs[] { guild }, DireChatManager.GetLastEvents(filters, 100).Select(o => o.Args));

            // A channel keeps its latest 100 lines; the busy world channel does not push out the guild line.
            filters.FilterEventLog();
            var all = DireChatManager.GetLastEvents(filters, 1000).Select(o => o.Args).ToArray();
            Assert.Equal(101, all.Length);
            Assert.DoesNotContain(world[0], all);
            Assert.Contains(guild, all);
        }
    }
}
