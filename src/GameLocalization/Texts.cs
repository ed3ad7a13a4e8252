/*
 * Gives named access to localized texts. Every property and method goes through TextLookup, which
 * asks NGUI's Localization instance on each call, so nothing is cached. Nested static classes
 * group the texts by screen, and each key is a fixed prefix, an underscore and a name. Some keys
 * are built at run time from an enum value or from a count-based plural suffix. Texts marked
 * Format contain a placeholder that callers fill with string.Format.
 */
using Management;

namespace GameLocalization
{
    /// <summary>
    /// Lookups in NGUI's Localization; properties read it each time so a language change shows.
    /// </summary>
    internal static class TextLookup
    {
        public static string Get(string key)
        {
            // The result is whatever Localization holds for the key in the current language at the
            // moment of the call.
            return Localization.instance.Get(key);
        }

        /// <summary>
        /// Count-dependent text: key + "_One" for 1, key + "_Many" otherwise.
        /// </summary>
        public static string Plural(string key, int count)
        {
            // Only a count of exactly 1 selects "_One". For example, Plural("Currency_Coin", 1)
            // reads "Currency_Coin_One", while counts 0, 2 and -1 all read "Currency_Coin_Many".
            return Get(key + (count == 1 ? "_One" : "_Many"));
        }
    }

    /// <summary>
    /// The keys use the prefix "Settings_"; this class holds texts only, not settings values.
    /// </summary>
    public static class Settings
    {
        public static string Title { get { return TextLookup.Get("Settings_Title"); } }
        public static string ControlsInv { get { return TextLookup.Get("Settings_ControlsInv"); } }
        public static string AccelInv { get { return TextLookup.Get("Settings_AccelInv"); } }
        public static string AccelPress { get { return TextLookup.Get("Settings_AccelPress"); } }
        public static string Expert { get { return TextLookup.Get("Settings_Expert"); } }
    }

    /// <summary>
    /// The nested class names form the key prefix, not "Game". For example, Tutorial.Success1 reads
    /// "Tutorial_Success1", not "Game_Tutorial_Success1".
    /// </summary>
    public static class Game
    {
        public static class Tutorial
        {
            /// <summary>
            /// The five success messages are separate keys, each fetched on its own.
            /// </summary>
            public static string Success1 { get { return TextLookup.Get("Tutorial_Success1"); } }
            public static string Success2 { get { return TextLookup.Get("Tutorial_Success2"); } }
            public static string Success3 { get { return TextLookup.Get("Tutorial_Success3"); } }
            public static string Success4 { get { return TextLookup.Get("Tutorial_Success4"); } }
            public static string Success5 { get { return TextLookup.Get("Tutorial_Success5"); } }
            public static string Finish { get { return TextLookup.Get("Tutorial_Finish"); } }
            public static string Slow { get { return TextLookup.Get("Tutorial_Slow"); } }
            public static string Skip { get { return TextLookup.Get("Tutorial_Skip"); } }
            public static string Fail { get { return TextLookup.Get("Tutorial_Fail"); } }
        }

        public static class Finish
        {
            /// <summary>
            /// Format: {0} world record reward.
            /// </summary>
            public static string RewardWr { get { return TextLookup.Get("Finish_RewardWr"); } }
            /// <summary>
            /// The three titles below follow the same "Finish_" pattern and have no placeholders.
            /// </summary>
            public static string TitlePaycheck { get { return TextLookup.Get("Finish_TitlePaycheck"); } }
            public static string TitleSuccess { get { return TextLookup.Get("Finish_TitleSuccess"); } }
            public static string TitleTooSlow { get { return TextLookup.Get("Finish_TitleTooSlow"); } }
            public static string TitleCrashed { get { return TextLookup.Get("Finish_TitleCrashed"); } }
        }

        public static class Stages
        {
            public static string GetStageName(AppRunner.StageType stage)
            {
                // Concatenating an enum uses its member name, so the key is "Stage_" followed by
                // that name. A numeric value that matches no member gives its digits instead, e.g.
                // "Stage_7".
                return TextLookup.Get("Stage_" + stage);
            }
        }

        public static class Labels
        {
            /// <summary>
            /// These are fixed labels with no placeholder; only ModeReq below takes one.
            /// </summary>
            public static string UnlimitedFR { get { return TextLookup.Get("Labels_UnlimitedFR"); } }
            public static string GameLevel { get { return TextLookup.Get("Labels_GameLevel"); } }
            public static string TooSlow { get { return TextLookup.Get("Labels_TooSlow"); } }
            public static string LoadingCar { get { return TextLookup.Get("Labels_LoadingCar"); } }

            /// <summary>
            /// Format: {0} required player level.
            /// </summary>
            public static string ModeReq { get { return TextLookup.Get("Labels_ModeReq"); } }
        }

        /// <summary>
        /// The key is "GameModes_" followed by the property name, e.g. "GameModes_FreeRide".
        /// </summary>
        public static class GameModes
        {
            public static string TimeAttack { get { return TextLookup.Get("GameModes_TimeAttack"); } }
            public static string FreeRide { get { return TextLookup.Get("GameModes_FreeRide"); } }
            public static string LostInAction { get { return TextLookup.Get("GameModes_LostInAction"); } }
        }

        /// <summary>
        /// SignIn is a plain label, and SignInReward adds a reward placeholder.
        /// </summary>
        public static class GooglePlus
        {
            public static string SignIn { get { return TextLookup.Get("GooglePlus_SignIn"); } }

            /// <summary>
            /// Format: {0} sign-in reward.
            /// </summary>
            public static string SignInReward { get { return TextLookup.Get("GooglePlus_SignInReward"); } }
        }

        /// <summary>
        /// All three texts take one placeholder and use the prefix "Facebook_".
        /// </summary>
        public static class Facebook
        {
            /// <summary>
            /// Format: {0} user name.
            /// </summary>
            public static string Welcome { get { return TextLookup.Get("Facebook_Welcome"); } }

            /// <summary>
            /// Format: {0} reward per invited friend.
            /// </summary>
            public static string InviteReward { get { return TextLookup.Get("Facebook_InviteReward"); } }

            /// <summary>
            /// Format: {0} login reward.
            /// </summary>
            public static string LoginReward { get { return TextLookup.Get("Facebook_LoginReward"); } }
        }

        /// <summary>
        /// The key prefix here is "Valet_", not "ValetParking_".
        /// </summary>
        public static class ValetParking
        {
            public static string NotAvailableShort { get { return TextLookup.Get("Valet_NotAvailableShort"); } }

            /// <summary>
            /// The words after a number of hours, e.g. "hours ago".
            /// </summary>
            public static string GetHourAgo(int hours)
            {
                // Returns only the words, so the caller adds the number. GetHourAgo(1) reads
                // "Valet_HourAgo_One", and GetHourAgo(5) reads "Valet_HourAgo_Many".
                return TextLookup.Plural("Valet_HourAgo", hours);
            }

            public static string GetDayAgo(int days)
            {
                // Same pattern for days: GetDayAgo(2) reads "Valet_DayAgo_Many".
                return TextLookup.Plural("Valet_DayAgo", days);
            }

            /// <summary>
            /// The words after a streak length, e.g. "days in a row".
            /// </summary>
            public static string GetDayRow(int days)
            {
                // GetDayRow(1) reads "Valet_DayRow_One" and any other count reads
                // "Valet_DayRow_Many".
                return TextLookup.Plural("Valet_DayRow", days);
            }
        }
    }

    public static class Achievements
    {
        /// <summary>
        /// Title of the achievement whose id is an AppRunner.AchievementsTypes value.
        /// </summary>
        public static string GetTitle(int id)
        {
            // The int is cast to the enum so the key uses the member name. An id with no matching
            // member gives its digits, e.g. "Achievement_42".
            return TextLookup.Get("Achievement_" + (AppRunner.AchievementsTypes)id);
        }
    }

    /// <summary>
    /// The four texts here each carry the one placeholder named in their summaries.
    /// </summary>
    public static class LevelUp
    {
        /// <summary>
        /// Format: {0} new level.
        /// </summary>
        public static string Title { get { return TextLookup.Get("LevelUp_Title"); } }

        /// <summary>
        /// Format: {0} reward, e.g. "9 coins".
        /// </summary>
        public static string Message { get { return TextLookup.Get("LevelUp_Message"); } }

        /// <summary>
        /// Format: {0} list of unlocked features.
        /// </summary>
        public static string Features { get { return TextLookup.Get("LevelUp_Features"); } }

        /// <summary>
        /// Format: {0} gifts left.
        /// </summary>
        public static string GiftsRemain { get { return TextLookup.Get("LevelUp_GiftsRemain"); } }

        /// <summary>
        /// Feature keys use the prefix "Feat_", not "LevelUp_Feat_".
        /// </summary>
        public static class Feat
        {
            public static string GameMode { get { return TextLookup.Get("Feat_GameMode"); } }
            public static string Painting { get { return TextLookup.Get("Feat_Painting"); } }
            public static string RimsS { get { return TextLookup.Get("Feat_RimsS"); } }
            public static string RimsB { get { return TextLookup.Get("Feat_RimsB"); } }
            public static string RimsC { get { return TextLookup.Get("Feat_RimsC"); } }
            public static string RimsG { get { return TextLookup.Get("Feat_RimsG"); } }
            public static string None { get { return TextLookup.Get("Feat_None"); } }

            /// <summary>
            /// GetNewCar(1) reads "Feat_NewCar_One", and GetNewCar(3) reads "Feat_NewCar_Many".
            /// </summary>
            public static string GetNewCar(int count)
            {
                return TextLookup.Plural("Feat_NewCar", count);
            }

            public static string GetUpgrade(int count)
            {
                return TextLookup.Plural("Feat_Upgrade", count);
            }
        }
    }

    public static class Common
    {
        public static class Currency
        {
            /// <summary>
            /// For example, GetCoin(9) reads "Currency_Coin_Many", and GetCoin(1) reads
            /// "Currency_Coin_One".
            /// </summary>
            public static string GetCoin(int count)
            {
                return TextLookup.Plural("Currency_Coin", count);
            }
        }
    }

    public static class Garage
    {
        /// <summary>
        /// The keys use the prefix "Mechanic_". The three ItNeedsToBe texts are the values that
        /// fill ReminderMessage's placeholder.
        /// </summary>
        public static class Mechanic
        {
            /// <summary>
            /// Format: {0} one of the ItNeedsToBe texts.
            /// </summary>
            public static string ReminderMessage { get { return TextLookup.Get("Mechanic_ReminderMessage"); } }
            public static string ItNeedsToBeRefRep { get { return TextLookup.Get("Mechanic_ItNeedsToBeRefRep"); } }
            public static string ItNeedsToBeRefueled { get { return TextLookup.Get("Mechanic_ItNeedsToBeRefueled"); } }
            public static string ItNeedsToBeRepaired { get { return TextLookup.Get("Mechanic_ItNeedsToBeRepaired"); } }
        }
    }
}
