namespace Jetty_Mobile.Helpers.Constants
{
    public static class AppConstants
    {
        // ==== Navigation ====
        // The Android back arrow must not take the user to the previous page (see JettyContentPage.OnBackButtonPressed).
        public static bool DisableAndroidBackButton { get; } = true;

        // ==== Login ====
        // API tokens of the two built-in test domains (LoginRequestModel.SetTestAccountAccessToken).
        // Secrets are not kept in the source: they stay empty.
        public static string SystemAPIToken { get; } = string.Empty;
        public static string OilGasSystemAPIToken { get; } = string.Empty;

        // The code the JWT plug-in answers to a valid token (POST jwt-auth/v1/token/validate).
        public static string LoginValidTokenMessage { get; } = "jwt_auth_valid_token";

        // ==== News feed (Notified listen API) ====
        public static string NotifiedSecurityTokenName { get; } = "x-api-key";
        public static string NotifiedSecurityToken { get; } = string.Empty;

        // ==== WordPress taxonomies ====
        public static string TalkingPointCategoryTaxonomyName { get; } = "talking_points_category";
    }
}
