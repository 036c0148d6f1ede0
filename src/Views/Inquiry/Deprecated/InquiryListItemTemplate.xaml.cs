/*
 * A data template for inquiry list items whose content is defined entirely in its paired XAML.
 */
using Jetty_Mobile.Helpers;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Resources.Controls;
using Jetty_Mobile.Resources.Localization;

namespace Jetty_Mobile.Views.Inquiry;

public partial class InquiryListItemTemplate : DataTemplate
{
    #region Constructors

    public InquiryListItemTemplate()
    {
        // Loads the XAML-defined content; without this call the template stays empty.
        InitializeComponent();
    }

    #endregion
}
