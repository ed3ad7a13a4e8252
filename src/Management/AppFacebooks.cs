using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Management
{
    /// <summary>
    /// The game's Facebook: login with the one-time reward, the player's name and picture, friend
    /// invites and story posts. Stories need the publish permission, asked for once (StoryState).
    /// </summary>
    public static class AppFacebooks
    {
        private const string PublishPermission = "publish_actions";

        public static event Action OnInitialize;

        public static bool Initialized { get; private set; }

        public static bool LoggedIn
        {
            get { return Initialized && FB.IsLoggedIn; }
        }

        public static string UserName { get; private set; }

        public static Texture Avatar { get; private set; }

        /// <summary>
        /// -1: stories are not allowed yet, the next one asks; 1: allowed; 0: not logged in yet.
        /// Kept in the profile.
        /// </summary>
        public static int StoryState
        {
            get { return Player.FacebookStory; }
            set
            {
                Player.FacebookStory = value;
                UserInterface.UserInterfaceHelper.Managers.Profiles.Save(true, false);
            }
        }

        /// <summary>
        /// The next story will ask for the publish permission first.
        /// </summary>
        public static bool WillAskForPermission
        {
            get { return LoggedIn && StoryState == -1; }
        }

        private static Profiles.ProfilePlayer Player
        {
            get { return UserInterface.UserInterfaceHelper.Managers.Profiles.Player; }
        }

        /// <summary>
        /// Starts the SDK once per run; OnInitialize is raised when it is ready.
        /// </summary>
        public static void Init()
        {
            if (Initialized)
            {
                return;
            }

            FB.Init(() =>
            {
                Initialized = true;
                if (OnInitialize != null)
                {
                    OnInitialize();
                }
            });
        }

        /// <summary>
        /// Opens the login dialog; the first login pays Settings.Facebook.LoginReward coins. The
        /// callback runs whatever the result.
        /// </summary>
        public static void Login(Action callback)
        {
            FB.Login("public_profile,user_friends", result =>
            {
                if (FB.IsLoggedIn)
                {
                    if (Player.FacebookStory == 0)
                    {
                        Player.FacebookStory = -1;
                    }

                    if (!Player.FacebookLoginDone)
                    {
                        Player.FacebookLoginDone = true;
                        UserInterface.UserInterfaceHelper.Managers.Profiles.ActionEarn(0, AppRunner.GameConfig.Settings.Facebook.LoginReward, 0);
                    }
                    else
                    {
                        UserInterface.UserInterfaceHelper.Managers.Profiles.Save(true, false);
                    }
                }

                if (callback != null)
                {
                    callback();
                }
            });
        }

        public static void Logout()
        {
            FB.Logout();
        }

        /// <summary>
        /// Reads the player's name into UserName.
        /// </summary>
        public static void GetPlayerData(Action<bool> callback)
        {
            FB.API("/me?fields=id,name", HttpMethod.GET, result =>
            {
                var name = result.Error == null ? JsonValue(result.Text, "name") : null;
                if (name != null)
                {
                    UserName = name;
                }

                callback(name != null);
            });
        }

        /// <summary>
        /// Downloads the player's picture into Avatar.
        /// </summary>
        public static IEnumerator GetAvatar(Action<bool> callback)
        {
            FBResult answer = null;
            FB.API("/" + FB.UserId + "/picture?type=square&width=128&height=128", HttpMethod.GET, result => answer = result);
            while (answer == null)
            {
                yield return null;
            }

            var ok = answer.Error == null && answer.Texture != null;
            if (ok)
            {
                Avatar = answer.Texture;
            }

            callback(ok);
        }

        /// <summary>
        /// Opens the request dialog; the callback gets whether it was sent and to how many friends.
        /// </summary>
        public static void InviteFriends(Action<bool, int> callback)
        {
            FB.AppRequest("Come and park with me!", null, null, null, null, string.Empty, "Parking", result =>
            {
                var count = result.Error == null && result.Text != null ? CountRecipients(result.Text) : 0;
                callback(count > 0, count);
            });
        }

        /// <summary>
        /// Asks for the publish permission; StoryState becomes 1 when granted and stays -1 otherwise.
        /// </summary>
        public static void PermisionQuestionCallback(Action<bool> callback)
        {
            FB.Login(PublishPermission, result =>
            {
                var granted = result.Error == null && result.Text != null && result.Text.Contains(PublishPermission);
                StoryState = granted ? 1 : -1;
                if (callback != null)
                {
                    callback(granted);
                }
            });
        }

        public static void StoryUnlockCar(byte car)
        {
            Story(string.Format("I have unlocked the {0}!", (AppRunner.CarType)car));
        }

        public static void StoryCompleteStage(string stageName, byte stage, byte gameMode, byte car)
        {
            Story(string.Format("I have completed {0} in {1} with the {2}!", stageName, (AppRunner.GameModeType)gameMode, (AppRunner.CarType)car));
        }

        public static void StoryWorldRecord(string stageName, int levelNumber, float newBestTime, float oldWorldRecord, byte car)
        {
            Story(string.Format("New world record on {0}, level {1}: {2} (was {3}) with the {4}!", stageName, levelNumber,
                                Base.BaseBehaviour.FormatTime(newBestTime), Base.BaseBehaviour.FormatTime(oldWorldRecord), (AppRunner.CarType)car));
        }

        public static void StoryLevelUp(int playerLevel)
        {
            Story(string.Format("I have reached level {0}!", playerLevel));
        }

        /// <summary>
        /// Posts a story when logged in, asking for the permission first if StoryState is -1.
        /// </summary>
        private static void Story(string message)
        {
            if (!LoggedIn || StoryState == 0)
            {
                return;
            }

            if (StoryState == -1)
            {
                PermisionQuestionCallback(granted =>
                {
                    if (granted)
                    {
                        Post(message);
                    }
                });
                return;
            }

            Post(message);
        }

        private static void Post(string message)
        {
            FB.API("/me/feed", HttpMethod.POST, null, new Dictionary<string, string> { { "message", message } });
        }

        private static string JsonValue(string json, string key)
        {
            JsonElement value;
            return json != null && JsonDocument.Parse(json).RootElement.TryGetProperty(key, out value) ? value.GetString() : null;
        }

        private static int CountRecipients(string json)
        {
            JsonElement to;
            return JsonDocument.Parse(json).RootElement.TryGetProperty("to", out to) ? to.GetArrayLength() : 0;
        }
    }
}
