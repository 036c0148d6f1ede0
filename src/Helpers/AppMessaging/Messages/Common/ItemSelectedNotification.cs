/*
 * Message reporting a selected TModel item. WasSelected is set by which constructor is used, not
 * by the item's value.
 */
namespace Jetty_Mobile.Helpers.AppMessaging.Messages.Common
{
    public class ItemSelectedNotification<TModel> : BaseMessage
    {
        #region Constructors

        public ItemSelectedNotification()
        {
            WasSelected = false;
            ItemSelected = default;
        }

        public ItemSelectedNotification(TModel itemSelected)
        {
            // Passing null still sets WasSelected to true. Both properties can later be set
            // independently of each other.
            WasSelected = true;
            ItemSelected = itemSelected;
        }

        #endregion Constructors




        #region Properties

        #region ItemSelected

        public TModel ItemSelected { get; set; } = default;

        #endregion ItemSelected

        #region WasSelected

        public bool WasSelected { get; set; } = false;

        #endregion WasSelected

        #endregion Properties
    }
}
