using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using Plugins.Google.Analytics;
using UnityEngine;

namespace Management
{
	public class AppGooglePlus
	{
		/// <summary>
		/// Авторизованы ли мы?
		/// </summary>
		public static bool IsAuthenticated
		{
			get { return PlayGamesPlatform.Instance.IsAuthenticated(); }
		}
		
		/// <summary>
		/// Список достижений, которые надо обновить после авторизации 
		/// </summary>
		private static readonly List<string> AchievementsToUpdate = new List<string>();

		/// <summary>
		/// Авторизоваться
		/// </summary>
		/// <param name="callback"></param>
		public static void SignIn(System.Action<bool> callback, bool autoSignIn)
		{
			Handheld.StartActivityIndicator();

			// The activity indicator is stopped in both outcomes before anything else runs.
			PlayGamesPlatform.Instance.Authenticate(success =>
			{
				Handheld.StopActivityIndicator();

				if (success)
				{
					// The flag is read before it is set below, so it means "signed in before". The
					// first-time event fires only for automatic sign-in, and the reward fires on
					// the first successful sign-in of any kind.
					var signedInBefore = UserInterface.UserInterfaceHelper.Managers.Profiles.Player.GooglePlusSingInDone;

					if (autoSignIn && !signedInBefore)
					{
						// лог события: при автологине первый раз
						GoogleAnalytics.SendEvent("social", "G+", "sign_in_firsttime", 1);
					}

					UserInterface.UserInterfaceHelper.Managers.Profiles.Player.GooglePlusSingInDone = true;

					UserInterface.UserInterfaceHelper.Managers.Profiles.Player.GooglePlusAutoSignIn = true;

					if (!signedInBefore)
					{
						// единоразовая награда
						UserInterface.UserInterfaceHelper.Managers.Profiles.ActionEarn(
							0,
							AppRunner.GameConfig.Settings.Economy.GooglePlusSignInReward,
							0);
					}
					else
					{
						// ActionEarn is not followed by an explicit save here. Only repeat
						// sign-ins save directly.
						UserInterface.UserInterfaceHelper.Managers.Profiles.Save(true, false);
					}

					// Order matters: unlocked achievements are first merged into the profile, then
					// the profile is pushed, then scores are posted.
					GetUnlockedAchievementsAfterSignIn();

					UpdateAchievementsAfterSignIn();

					UpdateLeaderboards();
				}
				else
				{
					// Auto sign-in is turned off only when a network is present. An offline
					// failure keeps it on for the next try.
					if (Application.internetReachability != NetworkReachability.NotReachable)
					{
						UserInterface.UserInterfaceHelper.Managers.Profiles.Player.GooglePlusAutoSignIn = false;
						UserInterface.UserInterfaceHelper.Managers.Profiles.Save(true, false);
					}
				}

				// The callback may be null.
				if (callback != null) callback.Invoke(success);
			});
		}

		/// <summary>
		/// Разлогиниться
		/// </summary>
		public static void SignOut()
		{
			PlayGamesPlatform.Instance.SignOut();
			// The profile is not saved here, so the flag change persists only with a later save.
			UserInterface.UserInterfaceHelper.Managers.Profiles.Player.GooglePlusAutoSignIn = false;
		}

		/// <summary>
		/// Добавить прогресс в достижение
		/// </summary>
		/// <param name="googleId"></param>
		/// <param name="id"></param>
		/// <param name="progress"></param>
		public static bool UpdateAchievement(string googleId, int id, int progress)
		{
			if (!IsAuthenticated)
			{
				return false;
			}

			PlayGamesPlatform.Instance.ReportProgress(googleId, 100, b => UpdateAchievementsUpdateProfile(googleId, id, progress, b)
				);

			return true;
		}

		/// <summary>
		/// После входа в профиль получить уже полученные достижения
		/// </summary>
		private static void GetUnlockedAchievementsAfterSignIn()
		{
			// Player achievement entries are keyed by config Id plus tier index i, the position in
			// GoogleIds. Unlocked tiers not yet in the profile are added already marked as sent.
			var count = UserInterface.UserInterfaceHelper.Managers.Profiles.Player.Achievements.Count;

			// получаем полученные достижения
			foreach (var ca in AppRunner.GameConfig.Achievements)
			{
				for (var i = 0; i < ca.GoogleIds.Length; i++)
				{
					// проверяем: достижение с нужным прогрессом существует?
					if (string.IsNullOrEmpty(ca.GoogleIds[i]))
					{
						// достижение отсутствует - пропускаем
						continue;
					}

					var achievementData = PlayGamesPlatform.Instance.GetAchievement(ca.GoogleIds[i]);

					if (achievementData == null)
					{
						continue;
					}

					if (achievementData.IsUnlocked)
					{
						// получено
						if (count == 0 ||
							!UserInterface.UserInterfaceHelper.Managers.Profiles.Player.Achievements.Exists(ap => ap.Id == ca.Id && ap.Progress == i))
						{
							// добавляем в память, что получили
							UserInterface.UserInterfaceHelper.Managers.Profiles.Player.Achievements.Add(new Profiles.ProfilePlayerAchievement { Id = ca.Id, Progress = i, Send2Google = true });
						} 
					}
				}
			}
		}

		/// <summary>
		/// Обновить достижения после входа в профиль
		/// </summary>
		private static void UpdateAchievementsAfterSignIn()
		{
			// AchievementsToUpdate tracks reports still in flight. The profile is saved when the
			// last one answers. If nothing is reported, no save happens here.
			AchievementsToUpdate.Clear();

			// достижения, которые надо поменять на Google+
			foreach (var a in UserInterface.UserInterfaceHelper.Managers.Profiles.Player.Achievements)
			{
				var configAchievement = AppRunner.GameConfig.Achievements.FirstOrDefault(c => c.Id == a.Id);

				if (configAchievement == null)
				{
					// не найдено такое достижение
					continue;
				}

				var id = a.Id;

				var progress = a.Progress;

				// The saved Progress is used directly as an index into GoogleIds, so it must lie
				// within that array.
				var googleId = configAchievement.GoogleIds[a.Progress];

				if (string.IsNullOrEmpty(googleId))
				{
					// достижение отсутствует - пропускаем
					continue;
				}

				// Entries not yet marked as sent are reported without first checking their unlock
				// state.
				if (a.Send2Google)
				{
					var achievementData = PlayGamesPlatform.Instance.GetAchievement(googleId);

					if (achievementData == null)
					{
						// Метод возвращает null пока не была вызвана функция Social.LoadAchievements, 
						// и данные о достижениях окончательно не загружены
						continue;
					}

					if (achievementData.IsUnlocked)
					{
						// значит, достижение уже равно 100%
						continue;
					}
				}

				AchievementsToUpdate.Add(googleId);

				// обновляем достижение на Google+
				PlayGamesPlatform.Instance.ReportProgress(googleId, 100, b => UpdateAchievementsUpdateProfile(googleId, id, progress, b)
					);
			}
		}

		private static void UpdateAchievementsUpdateProfile(string googleId, int id, int progress, bool success)
		{
			if (success)
			{
				// флаг, что отправили на Google+
				var found = UserInterface.UserInterfaceHelper.Managers.Profiles.Player.Achievements.FirstOrDefault(a => a.Id == id && a.Progress == progress);

				if (found != null)
				{
					found.Send2Google = true;
				}
			}

			// убираем достижение из списка AchievementsToUpdate
			AchievementsToUpdate.RemoveAll(q => q == googleId);

			if (AchievementsToUpdate.Count == 0)
			{
				UserInterface.UserInterfaceHelper.Managers.Profiles.Save(true, false);
			}
		}

		/// <summary>
		/// Показать окно достижений
		/// </summary>
		public static void ShowAchievements()
		{
			PlayGamesPlatform.Instance.ShowAchievementsUI();
		}

		/// <summary>
		/// Показать окно рекордов
		/// </summary>
		public static void ShowLeaderboards()
		{
			PlayGamesPlatform.Instance.ShowLeaderboardUI(LeaderTimeAttack);
		}

		public static string LeaderTimeAttack = "LEADERBOARD_ID_PLACEHOLDER";

		/// <summary>
		/// Обновить таблицу с рекордами
		/// </summary>
		public static void UpdateLeaderboards()
		{
			if (!IsAuthenticated)
			{
				return;
			}

			PlayGamesPlatform.Instance.ReportScore(GetLeaderboardsScore(), LeaderTimeAttack, null);
		}

		/// <summary>
		/// Получить сумму рекордов в мс
		/// </summary>
		/// <returns></returns>
		public static long GetLeaderboardsScore()
		{
			var amount = 0;

			for (var level = 0; level < UserInterface.UserInterfaceHelper.Managers.Profiles.Player.Levels.Count; level++)
			{
				amount += UserInterface.UserInterfaceHelper.Managers.Profiles.Player.Levels[level].LeaderboardsScore;
			}

			return amount;
		}
	}
}
