/*
 * Routes typed message registration, sending and removal through the toolkit's shared
 * WeakReferenceMessenger.Default. Every instance talks to the same global messenger. Recipients
 * are held weakly, so registering does not keep them alive.
 */
using CommunityToolkit.Mvvm.Messaging;

using Jetty_Mobile.Helpers.AppMessaging.Messages;
using Jetty_Mobile.Helpers.ErrorLog;

using System.Diagnostics;


namespace Jetty_Mobile.Helpers.AppMessaging
{
    public class AppMessenger : IAppMessenger
    {
        private WeakReferenceMessenger _wMessenger
            => WeakReferenceMessenger.Default;

        public void Cleanup()
        {
            _wMessenger.Cleanup();
        }

        public bool IsRegistered<TMessage>(object recipient)
        where TMessage : BaseMessage
        {
            return _wMessenger.IsRegistered<TMessage>(recipient);
        }

        /// <summary>
        /// Removes any existing registration for this recipient and TMessage first, because the
        /// messenger rejects a duplicate pair. The new handler replaces the old one.
        /// </summary>
        public void Register<TMessage>(object recipient, MessageHandler<object, TMessage> handler)
        where TMessage : BaseMessage
        {
            if (IsRegistered<TMessage>(recipient))
            {
                Unregister<TMessage>(recipient);
            }

            _wMessenger.Register<TMessage>(recipient, handler);
        }

        /// <summary>
        /// Clears every recipient's registrations app-wide.
        /// </summary>
        public void Reset()
        {
            _wMessenger.Reset();
        }

        public void Send<TMessage>(TMessage message, object sender)
        where TMessage : BaseMessage
        {
            // Sender is set before dispatch. A handler exception is logged with frame 0, which is
            // Send itself, and is not rethrown.
            try
            {
                message.Sender = sender;
                _wMessenger.Send<TMessage>(message);
            }
            catch (Exception ex)
            {
                string fileName = new StackTrace(true).GetFrame(0).GetFileName();
                string method = new StackTrace(true).GetFrame(0).GetMethod().Name;
                ErrLog.Log(fileName, method, ex);
            }
        }

        public void Unregister<TMessage>(object recipient)
        where TMessage : BaseMessage
        {
            _wMessenger.Unregister<TMessage>(recipient);
        }

        public void UnregisterAll(object recipient)
        {
            _wMessenger.UnregisterAll(recipient);
        }
    }
}
