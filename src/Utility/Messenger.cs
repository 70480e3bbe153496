/*
 * Delivers typed messages between objects that hold no reference to each other, through one lazily
 * created shared instance. Register stores each handler in a static concurrent dictionary, keyed
 * by recipient, handler and optional context. Send walks the dictionary and invokes every stored
 * handler whose context matches and whose delegate is an Action<T> for the message type. The
 * recipient only tells keys apart; Send never filters by it. A handler receives only the messages
 * sent after it registers and before it unregisters.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Valvovo.PosSmartDeviceSpecialOffers.Utility
{
    public class Messenger
    {
        /// <summary>
        /// Two keys are equal when their recipient, handler and context are each equal by
        /// object.Equals. Delegates compare equal when they have the same target and method, so
        /// Unregister can match with a freshly passed delegate.
        /// </summary>
        protected class MessengerKey
        {
            #region Properties

            public object Recipient { get; private set; }
            public object Action { get; private set; }
            public object Context { get; private set; }

            #endregion

            public MessengerKey(object recipient, object action, object context)
            {
                Recipient = recipient;
                Action = action;
                Context = context;
            }

            #region Overrides

            protected bool Equals(MessengerKey other)
            {
                return Equals(Recipient, other.Recipient) && Equals(Action, other.Action) && Equals(Context, other.Context);
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj)) return false;
                if (ReferenceEquals(this, obj)) return true;
                if (obj.GetType() != GetType()) return false;
                return Equals((MessengerKey)obj);
            }

            public override int GetHashCode()
            {
                // Null members hash as 0. For example, a key with only a recipient whose hash is 2
                // gives 2 * 397 = 794. Equal keys always produce equal hashes.
                return ((Recipient != null ? Recipient.GetHashCode() : 0) * 397) ^ (Action != null ? Action.GetHashCode() : 0) ^ (Context != null ? Context.GetHashCode() : 0);
            }

            #endregion
        }

        private static readonly object CreationLock = new object();

        private static Messenger _instance;

        public static Messenger Default
        {
            get
            {
                // Double-checked creation: the outer test avoids taking the lock once the instance
                // exists, and the inner test stops two threads that both saw null from creating
                // two instances.
                if (_instance == null)
                {
                    lock (CreationLock)
                        if (_instance == null)
                        {
                            _instance = new Messenger();
                        }
                }

                return _instance;
            }
        }

        /// <summary>
        /// The dictionary is static, so every Messenger reference shares one registration table.
        /// </summary>
        private static readonly ConcurrentDictionary<MessengerKey, object> Dictionary = new ConcurrentDictionary<MessengerKey, object>();

        private Messenger()
        {

        }

        public void Register<T>(object recipient, Action<T> action)
        {
            Register(recipient, action, null);
        }

        public void Register<T>(object recipient, Action<T> action, object context)
        {
            var key = new MessengerKey(recipient, action, context);
            // TryAdd ignores a second registration with an equal key, so the same handler for the
            // same recipient and context runs once per Send.
            Dictionary.TryAdd(key, action);
        }

        public void Unregister<T>(object recipient, Action<T> action)
        {
            Unregister(recipient, action, null);
        }

        public void Unregister(object recipient, object action, object context)
        {
            var key = new MessengerKey(recipient, action, context);
            object obj;
            // Removing a key that was never registered does nothing.
            Dictionary.TryRemove(key, out obj);
        }

        public void Send<T>(T message)
        {
            Send(message, null);
        }

        public void Send<T>(T message, object context)
        {
            // A null context selects only handlers registered without a context. A non-null
            // context selects only handlers whose context equals it. OfType then keeps the
            // handlers that are Action<T> for this T, so handlers for other message types are
            // skipped.
            var lstActions = (context == null ? Dictionary.Where(r => r.Key.Context == null) : Dictionary.Where(r => r.Key.Context != null && r.Key.Context.Equals(context))).Select(x => x.Value).OfType<Action<T>>();
            foreach (var action in lstActions)
            {
                action(message);
            }
        }
    }
}
