/*
 * Message reporting authentication state through a LoginStatusModel. Each instance starts with its
 * own fresh model holding NothingDone and the matching localized text. The constructors and
 * SetLoginStatus either replace that model with a caller's instance or overwrite its Status and
 * Message in place.
 */
using Jetty_Mobile.Helpers.Enums;
using Jetty_Mobile.Models.Login;
using Jetty_Mobile.Resources.Localization;

namespace Jetty_Mobile.Helpers.AppMessaging.Messages.Login
{
    public class AuthStatusNotification : BaseMessage
    {
        #region Constructors

        public AuthStatusNotification()
        {
        }

        public AuthStatusNotification(LoginStatusModel statusModel)
        {
            StatusModel = statusModel;
        }

        public AuthStatusNotification(AuthStatus statusCode, string message)
        {
            // The field initializer has already run, so this writes into the instance's own fresh
            // model.
            StatusModel.Status = statusCode;
            StatusModel.Message = message;
        }

        #endregion Constructors




        #region Properties

        #region StatusModel

        public LoginStatusModel StatusModel = new LoginStatusModel()
                                              {
                                                  Status = AuthStatus.NothingDone,
                                                  Message = AppStrings.NothingDone
                                              };

        #endregion StatusModel

        #endregion Properties




        #region Public Functions

        public void SetLoginStatus(LoginStatusModel statusModel)
        {
            StatusModel = statusModel;
        }

        public void SetLoginStatus(AuthStatus statusCode, string message)
        {
            // If a model was passed in earlier, this changes the caller's object. Anyone else
            // holding that model sees the new status and message.
            StatusModel.Status = statusCode;
            StatusModel.Message = message;
        }

        #endregion Public Functions
    }
}
