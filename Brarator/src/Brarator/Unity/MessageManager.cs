using System;
using System.Collections.Generic;

namespace Brarator.Unity
{
    /// <summary>
    /// Base for the messages the Unity side publishes through <see cref="MessageManager"/>.
    /// </summary>
    public class SbUnityEventArgs
    {
    }

    /// <summary>
    /// Published when a file could not be written because the disk is full.
    /// </summary>
    public class OutOfDiskSpaceEventArgs : SbUnityEventArgs
    {
    }

    /// <summary>
    /// Event bus for game events and Unity messages. A published message reaches the handlers
    /// subscribed to its own type and to each of its base classes, so a GameEventArgs subscriber
    /// hears every game event. There is no Unsubscribe: a handler lives as long as its owner, and
    /// one whose owner is a destroyed Unity object is dropped.
    /// </summary>
    public static class MessageManager
    {
        private class Subscription
        {
            public object Owner;
            public Action<object> Handler;
        }

        private static readonly Dictionary<Type, List<Subscription>> _subscriptions = new Dictionary<Type, List<Subscription>>();

        public static void Subscribe<T>(object owner, Action<T> handler)
        {
            List<Subscription> list;
            if (!_subscriptions.TryGetValue(typeof(T), out list))
            {
                list = new List<Subscription>();
                _subscriptions[typeof(T)] = list;
            }
            list.Add(new Subscription { Owner = owner, Handler = o => handler((T) o) });
        }

        /// <summary>
        /// Handlers run at once, in subscription order; an exception from one stops the rest and
        /// reaches the caller.
        /// </summary>
        public static void Publish(object args)
        {
            for (Type type = args.GetType(); type != null; type = type.BaseType)
            {
                List<Subscription> list;
                if (!_subscriptions.TryGetValue(type, out list))
                {
                    continue;
                }

                list.RemoveAll(o => IsDestroyed(o.Owner));
                // A copy, so handlers may subscribe while the message is delivered.
                foreach (Subscription subscription in list.ToArray())
                {
                    if (!IsDestroyed(subscription.Owner))
                    {
                        subscription.Handler(args);
                    }
                }
            }
        }

        /// <summary>
        /// A destroyed Unity object compares equal to null while references to it remain.
        /// </summary>
        private static bool IsDestroyed(object owner)
        {
            UnityEngine.Object unityObject = owner as UnityEngine.Object;
            return !ReferenceEquals(unityObject, null) && unityObject == null;
        }
    }
}
