/*
 * Exposes the image sources the UI shows, one property per icon. Properties written with { get; }
 * = build their ImageSource once, when the class is first initialized, and return that same object
 * on every read. Properties written with => run on each read: the theme and platform ones check
 * App.IsDarkTheme or App.IsiOSDevice at that moment, and those calling ImageSource.FromFile return
 * a new source every time. A theme change therefore shows up on the next read of a => property but
 * never in a { get; } one. With a dark theme, the white or light-named file is chosen.
 */
namespace Jetty_Mobile.Helpers.Constants
{
    public static class AppImages
    {
        /// <summary>
        /// Both branches build a fresh ImageSource, so two reads give two distinct objects even
        /// when the theme has not changed.
        /// </summary>
        public static ImageSource JettyDownArrow => App.IsDarkTheme ? ImageSource.FromFile("icons8_down_button_white.png") : ImageSource.FromFile("icons8_down_button_black.png");
        public static ImageSource JettyUpArrow => App.IsDarkTheme ? ImageSource.FromFile("icons8_up_button_white.png") : ImageSource.FromFile("icons8_up_button_black.png");

        /// <summary>
        /// These pick between the cached pairs declared below. Naming later properties works here
        /// because a =&gt; body runs only when read, after static initialization; an initializer in
        /// this position would see null. Example: with IsDarkTheme true, ArrowDown returns the
        /// ArrowDownLight instance.
        /// </summary>
        public static ImageSource ArrowDown => App.IsDarkTheme ? ArrowDownLight : ArrowDownDark;
        public static ImageSource ArrowRight => App.IsDarkTheme ? ArrowRightLight : ArrowRightDark;
        public static ImageSource ArrowUp => App.IsDarkTheme ? ArrowUpLight : ArrowUpDark;

        /// <summary>
        /// Each Dark and Light variant is built once and shared. Through the selectors above, the
        /// Dark files are used on the light theme and the Light files on the dark theme.
        /// </summary>
        public static ImageSource ArrowDownDark { get; } = ImageSource.FromFile("arrow_down_dark.png");
        public static ImageSource ArrowRightDark { get; } = ImageSource.FromFile("arrow_right_dark.png");
        public static ImageSource ArrowUpDark { get; } = ImageSource.FromFile("arrow_up_dark.png");

        public static ImageSource ArrowDownLight { get; } = ImageSource.FromFile("arrow_down_light.png");
        public static ImageSource ArrowRightLight { get; } = ImageSource.FromFile("arrow_right_light.png");
        public static ImageSource ArrowUpLight { get; } = ImageSource.FromFile("arrow_up_light.png");

        /// <summary>
        /// These fixed icons have no theme or platform variant, so every reader shares the one
        /// instance.
        /// </summary>
        public static ImageSource TemplateIcon { get; } = ImageSource.FromFile("icon_template24.png");
        public static ImageSource TalkingPointIcon { get; } = ImageSource.FromFile("icon_talkingpoint24.png");

        public static ImageSource JettyDetailsArrow => App.IsDarkTheme ? ImageSource.FromFile("icons8_arrow_white_30.png") : ImageSource.FromFile("icons8_arrow_30.png");
        public static ImageSource JettyEdit { get; } = ImageSource.FromFile("icons8_edit_32.png");
        public static ImageSource JettyEditItem { get; } = ImageSource.FromFile("icons8_edit_30.png");

        /// <summary>
        /// The status icons always load the light-named files whatever the theme. As =&gt;
        /// properties, they return a new ImageSource on each read.
        /// </summary>
        public static ImageSource JettyItemOpen => ImageSource.FromFile("jetty_open_light_40.png");
        public static ImageSource JettyItemOnHold => ImageSource.FromFile("jetty_onhold_light_40.png");
        public static ImageSource JettyItemResponseSent => ImageSource.FromFile("jetty_responsesent_light_40.png");
        public static ImageSource JettyItemClosed => ImageSource.FromFile("jetty_closed_light_40.png");


        public static ImageSource JettyWatchIcon => App.IsDarkTheme ? ImageSource.FromFile("icons8_watch_white_32.png") : ImageSource.FromFile("icons8_watch_32.png");

        public static ImageSource YellowJ { get; } = ImageSource.FromFile("jetty_j_lowres_yellow.png");
        public static ImageSource AppHamburger { get; } = ImageSource.FromFile("menu_hamburger_white.png");

        /// <summary>
        /// With IsDarkTheme true this returns the shared JettyLogoWhite instance, otherwise
        /// JettyLogoBlue; both are created once below.
        /// </summary>
        public static ImageSource JettyLogo => App.IsDarkTheme ? JettyLogoWhite : JettyLogoBlue;
        public static ImageSource JettyLogoWhite { get; } = ImageSource.FromFile("jettylogo_white.png");
        public static ImageSource JettyLogoBlue { get; } = ImageSource.FromFile("jettylogo_blue.png");

        public static ImageSource JettyInfoIconWhite => ImageSource.FromFile("icons8_info_26.png");
        public static ImageSource JettyMyAccountIcon => ImageSource.FromFile("icons8_account_64.png");
        public static ImageSource JettyShareIconWhite => ImageSource.FromFile("icon_share_50white.png");
        public static ImageSource JettyPhoneIcon => ImageSource.FromFile("phoneicon.png");

        /// <summary>
        /// JettyEmailIconWhite loads the same file as the dark-theme branch of JettyEmailIcon but
        /// ignores the theme.
        /// </summary>
        public static ImageSource JettyEmailIconWhite => ImageSource.FromFile("icons8_email_white_50.png");
        public static ImageSource JettyEmailIcon => App.IsDarkTheme ? ImageSource.FromFile("icons8_email_white_50.png") : ImageSource.FromFile("icons8_email_50.png");
        public static ImageSource JettySMSIcon => App.IsDarkTheme ? ImageSource.FromFile("icons8_sms_white_64.png") : ImageSource.FromFile("icons8_sms_64.png");
        public static ImageSource JettyPhoneIconSquare => App.IsDarkTheme ? ImageSource.FromFile("icons8_phone_white_50.png") : ImageSource.FromFile("icons8_phone_50.png");

        public static ImageSource JettyPostDraftIconWhite => ImageSource.FromFile("icons8_draft_white_24.png");
        public static ImageSource JettyPostNewsIconWhite => ImageSource.FromFile("icons8_newspaper_white_30.png");
        public static ImageSource JettyPostPinnedIconWhite => ImageSource.FromFile("icons8_pinned_white_24.png");
        public static ImageSource JettyPostTagsIcon => App.IsDarkTheme ? ImageSource.FromFile("icons8_tag_white_30.png") : ImageSource.FromFile("icons8_tag_30.png");

        /// <summary>
        /// The two platform files are loaded once, and AppBack chooses between them by
        /// App.IsiOSDevice on each read; with that flag false it returns the Android instance. Add,
        /// Save and Undo below follow the same pattern.
        /// </summary>
        public static ImageSource AppBackAndroid { get; } = ImageSource.FromFile("back_icon_android.png");
        public static ImageSource AppBackIos { get; } = ImageSource.FromFile("back_icon_ios.png");
        public static ImageSource AppBack => App.IsiOSDevice ? AppBackIos : AppBackAndroid;

        public static ImageSource AddAndroid { get; } = ImageSource.FromFile("add_icon_android.png");
        public static ImageSource AddIOS { get; } = ImageSource.FromFile("add_icon_ios.png");
        public static ImageSource Add => App.IsiOSDevice ? AddIOS : AddAndroid;

        public static ImageSource SubmitIconWhite { get; } = ImageSource.FromFile("icon_submit_24white.png");
        
        public static ImageSource JettyDeleteItem => ImageSource.FromFile("icon_delete_50black.png");
        public static ImageSource DeleteTiny { get; } = ImageSource.FromFile("delete_tiny.png");
        public static ImageSource RoundDelete { get; } = ImageSource.FromFile("round_delete.png");
        public static ImageSource LightDelete { get; } = ImageSource.FromFile("light_delete.png");
        public static ImageSource LightDeleteMed { get; } = ImageSource.FromFile("light_delete_medium.png");
        public static ImageSource LightDeleteTiny { get; } = ImageSource.FromFile("light_delete_tiny.png");

        /// <summary>
        /// Here the theme test sits inside the FromFile argument; the result matches the two-call
        /// form used above, with a new source on each read.
        /// </summary>
        public static ImageSource Eyeball => ImageSource.FromFile(App.IsDarkTheme ? "eyeball_light.png" : "eyeball_dark.png");
        public static ImageSource Eyeslash => ImageSource.FromFile(App.IsDarkTheme ? "eyeslash_light.png" : "eyeslash_dark.png");

        public static ImageSource BreadcrumbHome { get; } = ImageSource.FromFile("icons8_home_24white.png");

        /// <summary>
        /// These alias the theme selectors, so picker arrows follow the current theme too: a dark
        /// theme gives ArrowDownLight for PickerArrow and ArrowRightLight for ListPickerArrow.
        /// </summary>
        public static ImageSource PickerArrow => ArrowDown;
        public static ImageSource ListPickerArrow => ArrowRight;

        public static ImageSource CancelBlack { get; } = ImageSource.FromFile("cancel_black.png");
        public static ImageSource CancelIconRed { get; } = ImageSource.FromFile("icon_cancel_24red.png");
        
        /// <summary>
        /// Main-menu icons switch between white and black files on each read; MainMenuTemplates
        /// draws from the icon_templates_1000 files rather than a menu_gf name.
        /// </summary>
        public static ImageSource MainMenuChecklists => ImageSource.FromFile(App.IsDarkTheme ? "menu_gf_checklist_white.png" : "menu_gf_checklist_black.png");
        public static ImageSource MainMenuContacts => ImageSource.FromFile(App.IsDarkTheme ? "menu_gf_contacts_white.png" : "menu_gf_contacts_black.png");
        public static ImageSource MainMenuInquiry => ImageSource.FromFile(App.IsDarkTheme ? "menu_gf_inquiry_white.png" : "menu_gf_inquiry_black.png");
        public static ImageSource MainMenuMyAccount => ImageSource.FromFile(App.IsDarkTheme ? "menu_gf_myaccount_white.png" : "menu_gf_myaccount_black.png");
        public static ImageSource MainMenuNews => ImageSource.FromFile(App.IsDarkTheme ? "menu_gf_feed_white.png" : "menu_gf_feed_black.png");
        public static ImageSource MainMenuNotes => ImageSource.FromFile(App.IsDarkTheme ? "menu_gf_notes_white.png" : "menu_gf_notes_black.png");
        public static ImageSource MainMenuPosts => ImageSource.FromFile(App.IsDarkTheme ? "menu_gf_post_white.png" : "menu_gf_post_black.png");
        public static ImageSource MainMenuTalkingPoints => ImageSource.FromFile(App.IsDarkTheme ? "menu_gf_talkingpoint_white.png" : "menu_gf_talkingpoint_black.png");
        public static ImageSource MainMenuTemplates => ImageSource.FromFile(App.IsDarkTheme ? "icon_templates_1000white.png" : "icon_templates_1000black.png");

        /// <summary>
        /// Side-menu icons always use the white files, built once regardless of theme. Several
        /// share a file with the dark-theme branch of the matching MainMenu property but are
        /// separate ImageSource objects.
        /// </summary>
        public static ImageSource SideMenuChecklists { get; } = ImageSource.FromFile("menu_gf_checklist_white.png");
        public static ImageSource SideMenuContacts { get; } = ImageSource.FromFile("menu_gf_contacts_white.png");
        public static ImageSource SideMenuHome { get; } = ImageSource.FromFile("menu_gf_home_white.png");
        public static ImageSource SideMenuInquiry { get; } = ImageSource.FromFile("menu_gf_inquiry_white.png");
        /// <summary>
        /// Returns the cached JettyLogoWhite instance itself, so it is the same object JettyLogo
        /// returns on a dark theme.
        /// </summary>
        public static ImageSource SideMenuLogo => JettyLogoWhite;
        public static ImageSource SideMenuLogout { get; } = ImageSource.FromFile("menu_gf_logout_white.png");
        public static ImageSource SideMenuMyAccount { get; } = ImageSource.FromFile("menu_gf_myaccount_white.png");
        public static ImageSource SideMenuNews { get; } = ImageSource.FromFile("menu_gf_feed_white.png");
        public static ImageSource SideMenuNotes { get; } = ImageSource.FromFile("menu_gf_notes_white.png");
        public static ImageSource SideMenuPosts { get; } = ImageSource.FromFile("menu_gf_post_white.png");
        public static ImageSource SideMenuTalkingPoints { get; } = ImageSource.FromFile("menu_gf_talkingpoint_white.png");
        public static ImageSource SideMenuTemplates { get; } = ImageSource.FromFile("icon_templates_24white.png");

        public static ImageSource SaveAndroid { get; } = ImageSource.FromFile("save_icon_android.png");
        public static ImageSource SaveIOS { get; } = ImageSource.FromFile("save_icon_ios.png");
        public static ImageSource Save => App.IsiOSDevice ? SaveIOS : SaveAndroid;
        /// <summary>
        /// Unlike Save just above, SaveAsBig switches on theme rather than platform and builds a
        /// new source on each read.
        /// </summary>
        public static ImageSource SaveAsBig => App.IsDarkTheme ? ImageSource.FromFile("icon_saveas64_white.png") : ImageSource.FromFile("icon_saveas64_black.png");
        
        public static ImageSource ShareWhite { get; } = ImageSource.FromFile("share_icon_white.png");
        public static ImageSource ShareBlue { get; } = ImageSource.FromFile("share_icon_blue.png");
        /// <summary>
        /// Picks the cached white or blue instance; blue is returned when IsDarkTheme is false.
        /// </summary>
        public static ImageSource Share => App.IsDarkTheme ? ShareWhite : ShareBlue;

        /// <summary>
        /// The sort icons follow the theme at read time, with one FromFile call per branch, so each
        /// read allocates a new source.
        /// </summary>
        public static ImageSource SortAscending => App.IsDarkTheme ? ImageSource.FromFile("icons8_sortascending_32_white.png") : ImageSource.FromFile("icons8_sortascending_32_black.png");
        public static ImageSource SortDescending => App.IsDarkTheme ? ImageSource.FromFile("icons8_sortdescending_30_white.png") : ImageSource.FromFile("icons8_sortdescending_30_black.png");

        public static ImageSource UndoAndroid { get; } = ImageSource.FromFile("undo_icon_android.png");
        public static ImageSource UndoIOS { get; } = ImageSource.FromFile("undo_icon_ios.png");
        public static ImageSource Undo => App.IsiOSDevice ? UndoIOS : UndoAndroid;

        /// <summary>
        /// Like the other status icons, this ignores the theme and creates a new source on every
        /// read.
        /// </summary>
        public static ImageSource JettyItemUrgent => ImageSource.FromFile("jetty_urgent_light_40.png");
    }
}
