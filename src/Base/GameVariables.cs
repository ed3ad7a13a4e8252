using System;
using System.Collections.Generic;
using System.IO;

namespace Base
{
    /// <summary>
    /// Build and device values: the profile folder, the player's accounts and the store.
    /// </summary>
    public static class GameVariables
    {
        public enum MarketType
        {
            GooglePlay,
            Amazon,
            AppStore
        }

        /// <summary>
        /// Store this build targets.
        /// </summary>
        public static MarketType Market = MarketType.GooglePlay;

        /// <summary>
        /// Device account names (e.g. Google e-mails); empty unless set.
        /// </summary>
        public static IEnumerable<string> PlayerAccounts = new string[0];

        /// <summary>
        /// Folder for the profile files, ending with a separator: PARKING_PROFILE_FOLDER when set,
        /// else ~/.parking/.
        /// </summary>
        public static string ProfileFolder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("PARKING_PROFILE_FOLDER");
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".parking");
                }

                return folder.EndsWith(Path.DirectorySeparatorChar.ToString()) ? folder : folder + Path.DirectorySeparatorChar;
            }
        }
    }
}
