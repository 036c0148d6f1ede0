using System.Text.Json;
using Jetty_Mobile.Controls;
using Jetty_Mobile.Converters;
using Telerik.Maui.Controls.Compatibility.RadialGauge;
using Jetty_Mobile.Enums;
using Jetty_Mobile.Models;
using Jetty_Mobile.Models.General;
using Jetty_Mobile.Models.Inquiry;
using Jetty_Mobile.ViewModels.Inquiry;
using Telerik.Maui.Controls.Compatibility;
using CommunityToolkit.Maui.Markup;
using Binding = Microsoft.Maui.Controls.Binding;
using IValueConverter = Microsoft.Maui.Controls.IValueConverter;

namespace Jetty_Mobile.Views.Inquiry;

public partial class InquiryDetailPage : BaseDetailPage<InquiryModel, InquiryDetailPageViewModel>
{
}
