/*
 * Checks the routing of Messenger.Default: a handler gets only messages of its registered type and
 * token, a second registration of the same handler still delivers once, and Unregister stops
 * delivery. Default is shared by every test, so all registrations are undone in a finally block
 * and a failed assertion leaves no handler behind to receive later messages.
 */
using System.Collections.Generic;
using Valvovo.PosSmartDeviceSpecialOffers.Messages;
using Valvovo.PosSmartDeviceSpecialOffers.Utility;
using Xunit;

namespace Valvovo.PosSmartDeviceSpecialOffers.Tests
{
    public class MessengerTests
    {
        [Fact]
        public void MessagesReachTheHandlersOfTheirTypeAndContextUntilUnregistered()
        {
            var received = new List<string>();
            var recipient = new object();
            System.Action<UpdateSpecialOffersListMessage> onUpdate = m => received.Add("update");
            System.Action<bool> onFlag = b => received.Add("flag " + b);
            System.Action<UpdateSpecialOffersListMessage> onContext = m => received.Add("context");
            Messenger.Default.Register(recipient, onUpdate);
            // The same handler is registered twice, yet the expected list holds "update" only
            // once.
            Messenger.Default.Register(recipient, onUpdate);
            Messenger.Default.Register(recipient, onFlag);
            Messenger.Default.Register(recipient, onContext, "detail");
            try
            {
                // The send without a token reaches onUpdate but not onContext. Send(true) reaches
                // the Action<bool> handler, and the "detail" send reaches only onContext, which
                // gives the expected order of three entries.
                Messenger.Default.Send(new UpdateSpecialOffersListMessage());
                Messenger.Default.Send(true);
                Messenger.Default.Send(new UpdateSpecialOffersListMessage(), "detail");
                Assert.Equal(new[] { "update", "flag True", "context" }, received);

                // One Unregister is expected to silence both registrations of onUpdate, since the
                // next send records nothing.
                Messenger.Default.Unregister(recipient, onUpdate);
                received.Clear();
                Messenger.Default.Send(new UpdateSpecialOffersListMessage());
                Assert.Empty(received);
            }
            finally
            {
                Messenger.Default.Unregister(recipient, onUpdate);
                Messenger.Default.Unregister(recipient, onFlag);
                Messenger.Default.Unregister(recipient, onContext, "detail");
            }
        }
    }
}
