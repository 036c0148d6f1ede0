/*
 * Holds one shared instance of each local table as a static property, created when the class is
 * first used. RefreshCache resolves the inquiry, talking point, template and post services from
 * the Autofac container. It then awaits their downloads one after another. Any exception stops the
 * remaining downloads and is only logged, so callers can't tell a partial refresh from a full one.
 */
using Autofac;

using Jetty_Mobile.DeviceDB.DBAdmin.Tables;
using Jetty_Mobile.DeviceDB.DBServices;
using Jetty_Mobile.DeviceDB.DBTables;
using Jetty_Mobile.Helpers.ErrorLog;
using Jetty_Mobile.Services.Inquiry;
using Jetty_Mobile.Services.Posts;
using Jetty_Mobile.Services.TalkingPoints;
using Jetty_Mobile.Services.Templates;

namespace Jetty_Mobile.DeviceDB
{
    public static class LocalTables
    {
        public static async Task RefreshCache()
        {
            try
            {
                // All four services are resolved before any download starts, so a missing
                // registration fails before anything is fetched.
                IInquiryService inquiryService = App.Container.Resolve<IInquiryService>();
                ITalkingPointService talkingPointService = App.Container.Resolve<ITalkingPointService>();
                ITemplateService templateService = App.Container.Resolve<ITemplateService>();
                IPostService postService = App.Container.Resolve<IPostService>();

                // The order is fixed: the four category or parent lists come first, then the post
                // service's status definitions and external approvers.
                await inquiryService.DownloadInquiryCategoryList();
                await talkingPointService.DownloadTalkingPointCategoryList();
                await templateService.DownloadTemplateParentList();
                await postService.DownloadPostCategoryList();

                await postService.DownloadStatusDefinitions();
                await postService.DownloadExternalApprovers();
            }
            catch (Exception ex)
            {
                ErrLog.Log(ex);
            }
        }


        #region Admin Tables

        /// <summary>
        /// Each table is constructed once, and every read returns that same instance.
        /// </summary>
        public static LoginDomainTable LoginDomains { get; } = new LoginDomainTable();
        public static LogEntryTable LogEntries { get; } = new LogEntryTable();
        public static UserSettingTable UserSettings { get; } = new UserSettingTable();

        #endregion Admin Tables

        #region App Tables

        /// <summary>
        /// Shared app-wide, so the _dbItemList kept by this ApproverTable after a list read is seen
        /// by every caller.
        /// </summary>
        public static ApproverTable ExternalApprovers { get; } = new ApproverTable();
        public static InquiryCategoryTable InquiryCategories { get; } = new InquiryCategoryTable();
        public static PostCategoryTable PostCategories { get; } = new PostCategoryTable();
        public static StatusTable Statuses { get; } = new StatusTable();
        public static TalkingPointCategoryTable TalkingPointCategories { get; } = new TalkingPointCategoryTable();
        public static TalkingPointParentTable TalkingPointParents { get; } = new TalkingPointParentTable();
        public static TemplateParentTable TemplateParents { get; } = new TemplateParentTable();

        #endregion App Tables
    }
}
