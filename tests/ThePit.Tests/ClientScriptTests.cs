/*
 * MessageManager delivers a published event only to subscribers of that exact event type. A
 * subscriber whose GameObject owner has been destroyed before the publish receives nothing.
 */
using System.Collections.Generic;
using Brarator.Unity;
using UnityEngine;
using Xunit;

namespace ThePit.Tests
{
    // One collection: the engine stand-in and MessageManager are static and not thread-safe.
    [Collection("Engine")]
    public class ClientScriptTests
    {
        /// <summary>
        /// These two empty event types exist only so that delivery by type can be told apart.
        /// </summary>
        class PingEventArgs : SbUnityEventArgs { }
        class PongEventArgs : SbUnityEventArgs { }

        [Fact]
        public void MessageManagerDeliversAnEventToTheSubscribersOfItsTypeOnly()
        {
            var pings = new List<PingEventArgs>();
            var pongs = new List<PongEventArgs>();
            var destroyedOwnerPings = new List<PingEventArgs>();
            var destroyedOwner = new GameObject("gone");
            MessageManager.Subscribe<PingEventArgs>(new object(), pings.Add);
            MessageManager.Subscribe<PongEventArgs>(new object(), pongs.Add);
            MessageManager.Subscribe<PingEventArgs>(destroyedOwner, destroyedOwnerPings.Add);
            // The owner is destroyed before the publish, so its handler must not run.
            Object.DestroyImmediate(destroyedOwner);

            var ping = new PingEventArgs();
            MessageManager.Publish(ping);

            Assert.Equal(new[] { ping }, pings);
            // The Pong subscriber hears nothing, which shows delivery goes by exact type.
            Assert.Empty(pongs);
            Assert.Empty(destroyedOwnerPings);
        }
    }
}
