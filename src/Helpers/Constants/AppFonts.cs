/*
 * Maps each UI role to a font family name, with most roles copying one of two base names, so
 * changing a base value changes every role assigned from it.
 */
namespace Jetty_Mobile.Helpers.Constants
{
    public static class AppFonts
    {
        /// <summary>
        /// These initializers run once, top to bottom; each alias copies the value current at that
        /// moment, so an alias placed above its source would get null.
        /// </summary>
        public static string AppBaseFont { get; } = "RobotoRegular";
        public static string AppBaseFontBold { get; } = "RobotoBold";

        /// <summary>
        /// PageTitle and PopupTitle copy this separate literal rather than AppBaseFont, even though
        /// both strings are equal.
        /// </summary>
        public static string NavBarFont { get; } = "RobotoRegular";
        public static string SearchBarFont { get; } = AppBaseFont;
        public static string PageTitle { get; } = NavBarFont;
        public static string PopupTitle { get; } = NavBarFont;

        public static string MainMenuFont { get; } = AppBaseFontBold;

        public static string ListItemTitle { get; } = AppBaseFontBold;
        public static string ListItemText { get; } = AppBaseFont;

        public static string DefaultButtonFont { get; } = AppBaseFontBold;
        public static string ButtonFont { get; } = AppBaseFont;

        public static string RadioButtonFont { get; } = AppBaseFont;

        public static string LabelFont { get; } = AppBaseFont;

        public static string EntryFont { get; } = AppBaseFont;
        public static string EditorFont { get; } = AppBaseFont;

        public static string ErrorFont { get; } = AppBaseFontBold;

        public static string DatePickerFont { get; } = AppBaseFont;
        public static string PickerFont { get; } = AppBaseFont;
        public static string TimePickerFont { get; } = AppBaseFont;
    }
}
