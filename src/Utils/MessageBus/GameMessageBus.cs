using System;
using System.Collections.Generic;

namespace Utils.MessageBus
{
    /// <summary>
    /// Publish/subscribe by message type. Subscribing twice or unsubscribing a stranger is harmless,
    /// and handlers may (un)subscribe while a message is being posted.
    /// </summary>
    public class GameMessageBus : Singleton<GameMessageBus>
    {
        private readonly Dictionary<Type, List<object>> m_handlers = new Dictionary<Type, List<object>>();

        public GameMessageBus()
        {
            Subscribe(new UITweenerResetHandler());
        }

        public void Subscribe<T>(IHandleMessage<T> handler)
        {
            List<object> list;
            if (!m_handlers.TryGetValue(typeof(T), out list))
            {
                list = new List<object>();
                m_handlers.Add(typeof(T), list);
            }
            if (!list.Contains(handler))
            {
                list.Add(handler);
            }
        }

        public void Unsubscribe<T>(IHandleMessage<T> handler)
        {
            List<object> list;
            if (m_handlers.TryGetValue(typeof(T), out list))
            {
                list.Remove(handler);
            }
        }

        /// <summary>
        /// Hands the message to each handler subscribed when the post starts and still subscribed
        /// when its turn comes.
        /// </summary>
        public void Post<T>(T message)
        {
            List<object> list;
            if (!m_handlers.TryGetValue(typeof(T), out list))
            {
                return;
            }
            object[] handlers = list.ToArray();
            for (int i = 0; i < handlers.Length; i++)
            {
                if (list.Contains(handlers[i]))
                {
                    ((IHandleMessage<T>)handlers[i]).Handle(message);
                }
            }
        }
    }
}
