using Microsoft.Maui.Controls;
using Jetty_Mobile.Helpers.Repository;
using Jetty_Mobile.Helpers;
using Jetty_Mobile.Models.Inquiry;
using Jetty_Mobile.ViewModels.Inquiry;
using Autofac;


namespace Jetty_Mobile.Views.Inquiry;
[QueryProperty(nameof(Jetty_Mobile.Interfaces.IQueryAttributable.Query), "query")]
public partial class InquiryDetailPage : BaseDetailPage<InquiryModel, InquiryDetailPageViewModel>
{
}
