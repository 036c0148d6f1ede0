/*
 * Message announcing an updated model item. WasUpdated is derived from UpdatedItem being non-null,
 * so the parameterless constructor, or passing null, signals that nothing changed.
 */
using Jetty_Mobile.Models;

namespace Jetty_Mobile.Helpers.AppMessaging.Messages.Common
{
    public class DataUpdatedNotification<TModel> : BaseMessage
    where TModel : BaseModel, new()
    {
        #region Constructors

        public DataUpdatedNotification()
        {
            UpdatedItem = default;
        }

        public DataUpdatedNotification(TModel updatedItem)
        {
            UpdatedItem = updatedItem;
        }

        #endregion Constructors




        #region Properties

        #region UpdatedItem

        /// <summary>
        /// Computed on each read, so setting UpdatedItem later changes it too.
        /// </summary>
        public bool WasUpdated => UpdatedItem != null;

        public TModel UpdatedItem { get; set; } = default;

        #endregion UpdatedItem

        #endregion Properties
    }
}
