/*
 * Lists contacts (UserModel) through BaseListPage and opens ContactDetailPage for the chosen item.
 * The filter link toggles the view model's ShowFilters. Each row is a Telerik ListViewTemplateCell
 * built in code: a coloured card followed by an optional tag line. The card's bindings name item
 * members by string ("name", "IsPinned", "ContactEmail", "HasContactPhone", "ContactPhone",
 * "organization", "ContactHeaderBackground", "ContactBodyBackground", "HasTaxonomy", "Taxonomy").
 * Renaming one of those members silently blanks that part of the row.
 */
using CommunityToolkit.Maui.Markup;
using Jetty_Mobile.Helpers.Constants;
using Jetty_Mobile.Models.Users;
using Jetty_Mobile.ViewModels.Contacts;
using Telerik.Maui.Controls.Compatibility.DataControls.ListView;

namespace Jetty_Mobile.Views.Contacts;

public partial class MauiContactListPage : BaseListPage<UserModel, ContactListPageViewModel>
{
    public MauiContactListPage()
    {
        InitializeComponent();
        // _viewModel comes from BaseListPage. The page's own XAML bindings, such as the filter
        // panel, resolve against it.
        BindingContext = _viewModel;
        // Must follow InitializeComponent, which creates ContactListView; earlier it would be
        // null.
        ContactListView.ItemTemplate = LoadDataTemplate();
    }

    /// <summary>
    /// The base list page calls this with the tapped contact. A new ContactDetailPage is pushed
    /// each time.
    /// </summary>
    protected override async void ShowDetailPage(UserModel selectedItem)
    {
        await Navigation.PushAsync(new ContactDetailPage(selectedItem));
    }

    private void OnFiltersTapped(object sender, TappedEventArgs e)
    {
        // Flips the flag, so one tap shows the filters and the next hides them.
        _viewModel.ShowFilters = !_viewModel.ShowFilters;
    }

    private DataTemplate LoadDataTemplate()
    {
        // The factory runs for every cell the list creates, so each row gets its own controls.
        // Their string bindings resolve against that row's UserModel.
        return new DataTemplate(() =>
            {
                var template = new ListViewTemplateCell();
                // Outer grid: row 0 holds the card, row 1 the tag line. Both rows are Auto, so a
                // hidden tag line takes no height.
                var grid = new Grid
                {
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                    }
                };

                // Card layout: three columns (24, star, auto) and rows auto, auto, 24. Row 0 is
                // the header spanning all columns. Row 1 is the email spanning all columns. Row 2
                // holds the phone icon, the phone number and the right-aligned organization. The
                // indexer throws if the "ActivityInfoFrame" style resource is absent.
                var contentFrame = new Frame
                {
                    StyleId = "ContactItemCard",
                    Style = (Style)Application.Current!.Resources["ActivityInfoFrame"],
                    Padding = new Thickness(0),
                    Content = new Grid
                    {
                        RowDefinitions =
                        {
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = new GridLength(24) }
                        },
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(24) },
                            new ColumnDefinition { Width = GridLength.Star },
                            new ColumnDefinition { Width = GridLength.Auto }
                        },
                        Children =
                        {
                            new Frame
                            {
                                // The header's background comes from the item's
                                // ContactHeaderBackground binding. That binding, not this style,
                                // decides each row's header colour.
                                Style = (Style)Application.Current.Resources["ActivityHeaderFrame"],
                                Content = new Grid
                                {
                                    RowDefinitions =
                                    {
                                        new RowDefinition { Height = GridLength.Auto }
                                    },
                                    ColumnDefinitions =
                                    {
                                        new ColumnDefinition { Width = GridLength.Star },
                                        new ColumnDefinition { Width = GridLength.Auto }
                                    },
                                    Children =
                                    {
                                        new Label
                                        {
                                            // The name sits in the star column and wraps. The pin
                                            // icon takes the auto column and shows only when
                                            // IsPinned is true.
                                            HorizontalTextAlignment = TextAlignment.Start,
                                            LineBreakMode = LineBreakMode.WordWrap,
                                            FontFamily = "",
                                            FontAttributes = FontAttributes.Bold,
                                            FontSize = AppDimensions.SmallFontSize,
                                            TextColor = AppColors.PureWhite
                                        }.Row(0).Column(0).Bind(Label.TextProperty, "name"),
                                        new Image
                                        {
                                            HeightRequest = 18,
                                            HorizontalOptions = LayoutOptions.Center,
                                            VerticalOptions = LayoutOptions.Center,
                                            Source = AppImages.JettyPostPinnedIconWhite
                                        }.Row(0).Column(1).Bind(VisualElement.IsVisibleProperty, "IsPinned")
                                    }
                                }
                            }.Row(0).Column(0).ColumnSpan(3).Bind(VisualElement.BackgroundColorProperty, "ContactHeaderBackground"),
                            new Label
                            {
                                Padding = new Thickness(5, 5, 5, 10),
                                HorizontalTextAlignment = TextAlignment.Start,
                                FontFamily = "",
                                FontSize = AppDimensions.SmallFontSize,
                                TextColor = AppColors.PureWhite
                            }.Row(1).Column(0).ColumnSpan(3).Bind(Label.TextProperty, "ContactEmail"),
                            new Image
                            {
                                WidthRequest = 18,
                                HorizontalOptions = LayoutOptions.Center,
                                VerticalOptions = LayoutOptions.Center,
                                Source = AppImages.JettyPhoneIcon
                            }.Row(2).Column(0).Bind(VisualElement.IsVisibleProperty, "HasContactPhone"),
                            new Label
                            {
                                Padding = new Thickness(5, 0, 5, 8),
                                HorizontalTextAlignment = TextAlignment.Start,
                                FontFamily = "",
                                FontSize = AppDimensions.TinyFontSize,
                                TextColor = AppColors.PureWhite
                            }.Row(2).Column(1)
                                .Bind(VisualElement.IsVisibleProperty, "HasContactPhone")
                                .Bind(Label.TextProperty, "ContactPhone"),
                            new Label
                            {
                                Padding = new Thickness(0, 0, 5, 8),
                                HorizontalTextAlignment = TextAlignment.End,
                                FontFamily = "",
                                FontSize = AppDimensions.TinyFontSize,
                                TextColor = AppColors.PureWhite
                            }.Row(2).Column(2).Bind(Label.TextProperty, "organization")
                        }
                    }
                }.Row(0).Column(0).Bind(VisualElement.BackgroundColorProperty, "ContactBodyBackground");

                // Sits below the card on the page background. It is hidden when HasTaxonomy is
                // false.
                var taxonomyLayout = new HorizontalStackLayout
                {
                    Children =
                    {
                        new Image
                        {
                            WidthRequest = 18,
                            Source = AppImages.JettyPostTagsIcon
                        },
                        new Label
                        {
                            Padding = new Thickness(5, 0, 5, 5),
                            HorizontalTextAlignment = TextAlignment.Start,
                            FontFamily = "",
                            FontSize = AppDimensions.TinyFontSize,
                            TextColor = AppColors.DarkerGrayText
                        }.Bind(Label.TextProperty, "Taxonomy")
                    }
                }.Row(1).Column(0).Bind(VisualElement.IsVisibleProperty, "HasTaxonomy");

                // Placement comes from the Row() calls, not from the order of adding.
                grid.Children.Add(contentFrame);
                grid.Children.Add(taxonomyLayout);

                template.View = grid;

                return template;
            }
        );
    }
}
