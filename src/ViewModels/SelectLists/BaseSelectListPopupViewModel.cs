/*
 * Adds a bindable popup title to the load-on-demand list base for select-list popups. The title
 * constructor first chains to the parameterless one, then sets PopupTitle through its notifying
 * setter.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Jetty_Mobile.ViewModels;

namespace Jetty_Mobile.ViewModels.SelectLists
{
    public abstract class BaseSelectListPopupViewModel<TModel> : BaseLODListPageViewModel<TModel> where TModel : Models.BaseModel, new()
    {
        #region observableProperties

        private string _popupTitle = string.Empty;
        public string PopupTitle
        {
            get => _popupTitle;
            set => SetValue(ref _popupTitle, value);
        }

        #endregion ObservableProperties

        #region Constructor(s)
        public BaseSelectListPopupViewModel() : base()
        {
        }

        public BaseSelectListPopupViewModel(string popupTitle) : this()
        {
            this.PopupTitle = popupTitle;
        }

        #endregion Constructor(s)
    }
}
