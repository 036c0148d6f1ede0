/*
 * Holds the app's colour palette as static properties. Colours fixed at start-up use `{ get; } =`
 * initializers, which run once, in the order they are written. Theme-dependent colours use `=>`
 * and check App.IsDarkTheme on every read. Many entries are aliases of a few base colours, so
 * changing JettyBlue or Gray recolours every alias set from it.
 */
namespace Jetty_Mobile.Helpers.Constants
{
    /// <summary>
    /// The application's colours. The page, text and entry colours follow the requested theme
    /// (as <see cref="AppImages"/> picks white icons and logo in the dark theme).
    /// </summary>
    public static class AppColors
    {
        // ==== Jetty brand ====
        public static Color JettyBlue { get; } = Color.FromArgb("#1B5FAA");
        /// <summary>
        /// JettyDarkBlue only fills the selected tab (TabSelectedBackground); the other tab colours
        /// use JettyBlue or the light #BBD1EA text.
        /// </summary>
        public static Color JettyDarkBlue { get; } = Color.FromArgb("#0D3B6E");
        public static Color JettyRed { get; } = Color.FromArgb("#D32F2F");
        /// <summary>
        /// Static initializers run top to bottom, so an alias must come after the colour it copies.
        /// Moving this line above JettyBlue would leave it null.
        /// </summary>
        public static Color JettyCheckboxColor { get; } = JettyBlue;
        public static Color PureWhite { get; } = Colors.White;
        public static Color Primary { get; } = JettyBlue;
        public static Color Danger { get; } = JettyRed;

        // ==== Greys ====
        public static Color Gray { get; } = Color.FromArgb("#9E9E9E");
        public static Color DarkerGray { get; } = Color.FromArgb("#616161");
        /// <summary>
        /// The colour is recomputed on each read. A control that was given the returned Color keeps
        /// it after the theme changes, until the property is read and set again.
        /// </summary>
        public static Color DarkerGrayText => App.IsDarkTheme ? Color.FromArgb("#E0E0E0") : Color.FromArgb("#424242");
        public static Color LightGrayBackground => App.IsDarkTheme ? Color.FromArgb("#303030") : Color.FromArgb("#F2F2F2");
        public static Color Separator { get; } = Color.FromArgb("#D0D0D0");

        // ==== Application ====
        public static Color AppBackground => App.IsDarkTheme ? Color.FromArgb("#121212") : Colors.White;
        public static Color BackgroundColor => AppBackground;
        public static Color AppHighlightBackground => App.IsDarkTheme ? Color.FromArgb("#1E3A5F") : Color.FromArgb("#DCE9F7");
        /// <summary>
        /// ARGB with alpha 7F (127 of 255), so black at roughly half opacity. Through
        /// ModalBackground it dims the page behind a modal.
        /// </summary>
        public static Color DimBackground { get; } = Color.FromArgb("#7F000000");
        public static Color AppText => App.IsDarkTheme ? Colors.White : Color.FromArgb("#212121");
        /// <summary>
        /// Copies Gray's value at start-up, not a live link, so it does not follow the theme.
        /// </summary>
        public static Color AppTextDim { get; } = Gray;
        public static Color AppTextLink { get; } = JettyBlue;
        public static Color LinkText { get; } = JettyBlue;
        public static Color LabelText { get; } = DarkerGray;
        public static Color ErrorText { get; } = JettyRed;
        public static Color TableInactiveText { get; } = Gray;
        public static Color AppThemeColor { get; } = JettyBlue;
        public static Color AppThemeText { get; } = Colors.White;
        public static Color SplashBackground { get; } = JettyBlue;
        public static Color MenuOptionText => AppText;

        // ==== Navigation bar ====
        public static Color NavBarBackground { get; } = JettyBlue;
        public static Color NavBarText { get; } = Colors.White;

        // ==== Entries ====
        public static Color EntryBackground => LightGrayBackground;
        public static Color EntryBorder { get; } = Separator;
        public static Color Placeholder { get; } = Gray;
        public static Color SearchBarWrapperBackground => LightGrayBackground;

        // ==== Tags ====
        public static Color TagBackground => AppHighlightBackground;
        public static Color TagText { get; } = JettyBlue;
        public static Color AppTagLabel { get; } = JettyBlue;

        // ==== Tabs ====
        public static Color TabSelectorBackground { get; } = JettyBlue;
        public static Color TabSelectorText { get; } = Color.FromArgb("#BBD1EA");
        public static Color TabSelectorTextActive { get; } = Colors.White;
        public static Color TabSelectedBackground { get; } = JettyDarkBlue;
        public static Color TabSelectedTextColor { get; } = Colors.White;
        public static Color TabNonSelectedBackground { get; } = JettyBlue;
        public static Color TabNonSelectedTextColor { get; } = Color.FromArgb("#BBD1EA");

        // ==== Popups ====
        public static Color PopupBackground => AppBackground;
        public static Color PopupBorder { get; } = JettyBlue;
        public static Color ModalBackground { get; } = DimBackground;
        public static Color ModalBackCrumb { get; } = JettyBlue;
        public static Color PleaseWaitBackground => AppBackground;
        public static Color PleaseWaitBorder { get; } = JettyBlue;
        public static Color PleaseWaitIndicator { get; } = JettyBlue;
        public static Color PleaseWaitText => AppText;
        public static Color ToastBackground => AppBackground;
        public static Color ToastBorder { get; } = JettyBlue;
        /// <summary>
        /// Unlike ToastBackground, this pale error colour is fixed and does not change with the
        /// theme.
        /// </summary>
        public static Color ToastErrorBackground { get; } = Color.FromArgb("#FDECEA");
        public static Color ToastErrorBorder { get; } = JettyRed;
    }
}
