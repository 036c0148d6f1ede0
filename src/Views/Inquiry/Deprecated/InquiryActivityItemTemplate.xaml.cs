/*
 * Provides a MAUI data template whose content is defined in XAML and loaded when the template is
 * constructed.
 */
using System.CodeDom.Compiler;
using Microsoft.Maui.Controls.Xaml;
using Mopups.Pages;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using Jetty_Mobile.Services;
using Microsoft.Maui.Controls;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Resources.Controls;
namespace Jetty_Mobile.Views.Inquiry;
public partial class InquiryActivityItemTemplate: global::Microsoft.Maui.Controls.DataTemplate
{
    public InquiryActivityItemTemplate()
    {
        // Runs on construction so the XAML-declared content is applied before the template is
        // used.
        InitializeComponent();
    }
}
