/*
 * Holds the shared sizes, font sizes, paddings and border shapes that views read as static values.
 * Most values use a { get; } = initializer, so each is fixed once when the class is first used,
 * with App.IsTabletDevice, App.IsiOSDevice or App.IsAndroidDevice choosing the device-specific
 * number. The properties written with => are recomputed on every read. Many values are defined
 * from others, so changing a base value, such as DefaultCornerRadius or DefaultFontSize, also
 * changes every size built on it.
 */
using Jetty_Mobile.Helpers.DeviceInteraction;
using Microsoft.Maui.Devices;

namespace Jetty_Mobile.Helpers.Constants
{
    /// <summary>
    /// Use CommunityToolkit.Maui/MarkupExtensions along with these
    /// for setting more than one property at a time with one value
    /// https://learn.microsoft.com/en-us/dotnet/communitytoolkit/maui/markup-syntax/extension-methods
    /// </summary>
    public class AppDimensions
    {
        public static int DefaultCornerRadius { get; } = 10;
        public static double DefaultBorderWidth { get; } = 1;
        /// <summary>
        /// A single RoundRectangle instance is created here, and every reader of this property gets
        /// that same object.
        /// </summary>
        public static Microsoft.Maui.Controls.Shapes.RoundRectangle DefaultBorderStrokeShape { get; } = new() { CornerRadius = DefaultCornerRadius };

        /// <summary>
        /// Divides the pixel height by the display density to give device-independent units; for
        /// example, 2400 px at density 3 gives 800. It is read live, so it follows the display's
        /// current values.
        /// </summary>
        public static double ScreenHeight => (DeviceDisplay.Current.MainDisplayInfo.Height / DeviceDisplay.Current.MainDisplayInfo.Density);
        public static double ScreenWidth => (DeviceDisplay.Current.MainDisplayInfo.Width / DeviceDisplay.Current.MainDisplayInfo.Density);
        /// <summary>
        /// SystemFunctions.GetSafeAreas is called again on every read rather than cached.
        /// </summary>
        public static Thickness SafeAreas => SystemFunctions.GetSafeAreas();

        /// <summary>
        /// Static initializers run in declaration order, so this works only because
        /// DefaultCornerRadius is declared above it; a value declared below would still read 0
        /// here.
        /// </summary>
        public static float RoundedFrameCornerRadius { get; } = DefaultCornerRadius;
        public static double RoundedFrameBorderWidth { get; } = DefaultBorderWidth;

        /// <summary>
        /// Each size in this group is one step of 2 apart, and the tablet value is always 2 larger
        /// than the phone value.
        /// </summary>
        public static double DefaultFontSize { get; } = App.IsTabletDevice ? 18 : 16;
        public static double HugeFontSize { get; } = App.IsTabletDevice ? 22 : 20;
        public static double LargeFontSize { get; } = App.IsTabletDevice ? 20 : 18;
        public static double SmallFontSize { get; } = App.IsTabletDevice ? 16 : 14;
        public static double TinyFontSize { get; } = App.IsTabletDevice ? 14 : 12;

        /// <summary>
        /// Written with =&gt; so that it can refer to NavBarFontSize, which is declared further
        /// down; a { get; } = initializer here would capture 0.
        /// </summary>
        public static double PageTitleFontSize => NavBarFontSize;
        public static double LabelFontSize => DefaultFontSize;

        public static double PleaseWaitFontSize { get; } = SmallFontSize;
        public static double TabSelectorFontSize { get; } = LargeFontSize;
        public static double TabSelectorFontSizeActive { get; } = HugeFontSize;

        public static double DatePickerFontSize { get; } = DefaultFontSize;
        public static double PickerFontSize { get; } = DefaultFontSize;
        public static double TimePickerFontSize { get; } = DefaultFontSize;

        public static double EntryFontSize { get; } = DefaultFontSize;
        public static double EditorFontSize { get; } = DefaultFontSize;
        public static double SearchBarFontSize { get; } = DefaultFontSize;
        /// <summary>
        /// iOS gets no wrapper padding or margin, while other platforms get 5 at the bottom and 5
        /// on every side.
        /// </summary>
        public static Thickness SearchBarWrapperPadding { get; } = App.IsiOSDevice ? new(0) : new(0, 0, 0, 5);
        public static Thickness SearchBarWrapperMargin { get; } = App.IsiOSDevice ? new(0) : new(5);

        public static double BottomDrawerTitleFontSize { get; } = App.IsTabletDevice ? 26 : 24;

        public static double ButtonFontSize { get; } = SmallFontSize;
        public static double ButtonBorderWidth { get; } = DefaultBorderWidth;
        public static int ButtonCornerRadius { get; } = DefaultCornerRadius;
        public static Thickness ButtonPadding { get; } = new(5, 0, 5, 0);

        public static double RadioButtonFontSize { get; } = DefaultFontSize;

        public static double HorizontalSeparatorHeight { get; } = 1.25;

        public static double ListItemSwipeDeleteWidth { get; } = 70;
        public static double ListInfoIconSize { get; } = 30;
        public static double ListPickerArrowSize { get; } = 20;

        public static double ListItemAvatarBorder { get; } = 2;
        public static double ListItemAvatarCornerRadius { get; } = 10;
        public static Thickness ListItemAvatarPadding { get; } = new(3);
        public static double ListItemAvatarSize { get; } = 50;
        public static double ListItemNeedAvatarSize { get; } = 40;

        public static double ListItemSelectedBulletBorderSize { get; } = 2;
        public static double ListItemSelectedBulletPaddingSize { get; } = 3;
        public static double ListItemSelectedBulletSize { get; } = 20;
        /// <summary>
        /// Half of the 20 bullet size gives 10, which makes the bullet a circle.
        /// </summary>
        public static float ListItemSelectedBulletCornerRadius { get; } = (float)(ListItemSelectedBulletSize / 2);
        public static Thickness ListItemSelectedBulletPadding { get; } = new(ListItemSelectedBulletPaddingSize);
        public static CornerRadius ListItemSelectedBulletStrokeShape { get; } = new(ListItemSelectedBulletCornerRadius);

        /// <summary>
        /// Subtracts the border on both sides twice: 20 - (2 + 2) * 2 = 12, so the inner indicator
        /// is 12 across and its radius below is 6.
        /// </summary>
        public static double ListItemSelectedIndicatorSize { get; } = ListItemSelectedBulletSize - (ListItemSelectedBulletBorderSize + ListItemSelectedBulletBorderSize) * 2;
        public static double ListItemSelectedIndicatorCornerRadius { get; } = ListItemSelectedIndicatorSize / 2;
        public static CornerRadius ListItemSelectedIndicatorStrokeShape { get; } = new(ListItemSelectedIndicatorCornerRadius);

        public static double ListItemTextFontSize { get; } = 16;
        public static double ListItemTitleFontSize { get; } = 18;

        public static double ListViewSwipeThreshold { get; } = 10;
        /// <summary>
        /// The right inset equals ListItemSwipeDeleteWidth (70), which leaves room for the delete
        /// area.
        /// </summary>
        public static Thickness ListViewSwipeToDeleteOffset { get; } = new(0, 0, ListItemSwipeDeleteWidth, 0);

        public static double MenuOptionFontSize { get; } = App.IsTabletDevice ? 24 : 20;
        public static double MenuOptionIconHeight { get; } = App.IsTabletDevice ? 125 : 90;

        public static double SideMenuIconWidth { get; } = App.IsTabletDevice ? 60 : 40;
        public static double SideMenuFontSize { get; } = App.IsTabletDevice ? 20 : 18;

        public static double PopupHeaderBackIconWrapperSize { get; } = 50;
        public static double PopupHeaderBackIconSize { get; } = App.IsAndroidDevice ? 20 : 25;
        /// <summary>
        /// Tracks ToolbarHeight, so the popup header uses the same height as the platform toolbar.
        /// </summary>
        public static double PopupHeaderHeight => ToolbarHeight;
        public static Thickness PopupHeaderPadding => new(0, 0, 0, 0);
        public static double PopupHeaderTitleFontSize => PageTitleFontSize;
        public static Thickness PopupHeaderTitleMargin { get; } = new(0, 0, 0, 0);

        public static double PopupBorderWidth { get; } = 2;
        public static double PopupWidth { get; } = App.IsTabletDevice ? 450 : 300;

        public static double PopupBorderStrokeThickness { get; } = DefaultBorderWidth;
        /// <summary>
        /// Sets all four corners separately, but each uses DefaultCornerRadius, so the result
        /// matches DefaultBorderStrokeShape's radius.
        /// </summary>
        public static Microsoft.Maui.Controls.Shapes.RoundRectangle PopupBorderStrokeShape { get; } = new() { CornerRadius = new(DefaultCornerRadius, DefaultCornerRadius, DefaultCornerRadius, DefaultCornerRadius) };

        public static Thickness PopupBorderPadding { get; } = new(10, 10, 10, 10);
        public static Thickness PopupBorderMargin { get; } = new(0, 10, 0, 10);

        public static double NavBarFontSize { get; } = App.IsTabletDevice ? 22 : 18;
        public static double PopupTitleFontSize => NavBarFontSize;

        /// <summary>
        /// Unlike SafeAreas, this height and ToolbarHeight below are read from SystemFunctions only
        /// once, when the class is initialized.
        /// </summary>
        public static double StatusBarHeight { get; } = SystemFunctions.GetStatusBarHeight();
        public static double ToolbarHeight { get; } = SystemFunctions.GetToolbarHeight();

        public static Thickness ZeroMargin { get; } = new Thickness(0, 0, 0, 0);
        public static Thickness ZeroPadding { get; } = new Thickness(0, 0, 0, 0);
    }
}
