/*
 * Wraps message handling for the MVVM toolkit messenger, limited to BaseMessage types. Recipients
 * register one handler per message type, senders pass a message with a sender object, and
 * recipients can check a registration, drop one type, or drop all of them.
 */
using CommunityToolkit.Mvvm.Messaging;
using Jetty_Mobile.Helpers.AppMessaging.Messages;

namespace Jetty_Mobile.Helpers.AppMessaging;

public interface IAppMessenger
{
    #region Basic

    void Cleanup();

    bool IsRegistered<TMessage>(
        object recipient)
        where TMessage : BaseMessage;

    void Register<TMessage>(
         object recipient,
         MessageHandler<object, TMessage> handler)
        where TMessage : BaseMessage;

    void Reset();

    void Send<TMessage>(
         TMessage message,
         object sender)
        where TMessage : BaseMessage;

    void Unregister<TMessage>(
        object recipient)
        where TMessage : BaseMessage;

    void UnregisterAll(
        object recipient);

    #endregion Basic
}
