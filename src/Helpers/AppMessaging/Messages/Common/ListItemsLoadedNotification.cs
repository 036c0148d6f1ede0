/*
 * Message signalling that items of TModel were loaded. It carries no items, only its type argument
 * and the inherited Sender.
 */
using Jetty_Mobile.Models;

namespace Jetty_Mobile.Helpers.AppMessaging.Messages.Common
{
    public class ListItemsLoadedNotification<TModel> : BaseMessage
    where TModel : PropertyChangedModel, new()
    {
        #region Constructors

        public ListItemsLoadedNotification()
        {
        }

        #endregion Constructors
    }
}
