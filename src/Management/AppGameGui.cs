/*
 * Switches the game's menu and in-game panels by scene value, each scene having a helper panel
 * whose Show(bool) coroutine hides or reveals it. SwitchScenes hides the outgoing panel, then
 * shows the incoming one, waiting for each animation in turn. Update turns Escape or
 * BackButtonClicked into a switch to the back target chosen for the active scene and game mode.
 * ActiveScene, LastScene, BackToScene and the inherited SwitchingScenes flag are shared state, and
 * SwitchScenes waits while another switch holds the flag. Along the way it pauses and resumes the
 * race, shows or hides banner ads, and may show a fullscreen ad instead of the target panel.
 */
namespace Management
{
	using System;
	using System.Collections;
	using UnityEngine;

	public class AppGameGui : AppBaseMenu
	{
		public WindowLoading LoadingWindow;
		public WindowLoading MessageWindow;
		public UserInterface.PauseHelper Pause;
		public UserInterface.RateHelper Rating;
		public UserInterface.FacebookPermissionHelper FacebookPermission;
		public UserInterface.ToolbarHelper Toolbar;
		public UserInterface.LevelPickerHelper LevelPicker;
		public UserInterface.LevelUpHelper LevelUp;
		public UserInterface.MechanicHelper Mechanic;
		public UserInterface.OptionsHelper Options;
		public UserInterface.StoreHelper Store;
		public UserInterface.StorePageHelper StoreStars;
		public UserInterface.StorePageHelper StoreCoins;
		public UserInterface.StoreFreeOffersHelper StoreFreeOffers;
		public UserInterface.ControlsHelper Controls;
		public UserInterface.GameGuiHelper GameGui;
		public UserInterface.TutorialHelper Tutorial;
		public UserInterface.FlashbackHelper Flashback;

		/// <summary>
		/// Counts switches into game-start windows by non-premium users that did not show a
		/// fullscreen ad; it is compared with FullscreenFrequency and reset to 0 when one is shown.
		/// With a frequency of 3, the counter goes 0, 1, 2, 3 over three such switches, so the
		/// fourth qualifying switch is the first that can show a fullscreen ad.
		/// </summary>
		private int _fullscreenAdsCounter;
		/// <summary>
		/// Set on entering the level picker, this makes the next game-start switch skip the
		/// fullscreen ad; that switch then clears it, so it suppresses exactly one check.
		/// </summary>
		private bool _blockFullscreenAd;

		public AppGameGui()
		{
			
		}

		/// <summary>
		/// Used to record BackToScene only when the store is entered from outside, so moving
		/// between store pages keeps the scene the store was opened from.
		/// </summary>
		public bool IsStoreScene(UserInterface.UserInterfaceHelper.SceneType scene)
		{
			return scene == UserInterface.UserInterfaceHelper.SceneType.Store
				   || scene == UserInterface.UserInterfaceHelper.SceneType.StoreFreeOffers
				   || scene == UserInterface.UserInterfaceHelper.SceneType.StoreStars
				   || scene == UserInterface.UserInterfaceHelper.SceneType.StoreCoins;
		}

		public Stages.GameManager GameManager { get; set; }

		/// <summary>
		/// Target of the back action; Update sets it per active scene, and SwitchScenes sets it
		/// when entering LevelUp, StageLevels or the store from a non-store scene.
		/// </summary>
		public UserInterface.UserInterfaceHelper.SceneType BackToScene { get; private set; }

		public UserInterface.UserInterfaceHelper.SceneType LastScene { get; private set; }

		public UserInterface.UserInterfaceHelper.SceneType ActiveScene { get; private set; }

		/// <summary>
		/// Returns false for every scene, so the progress bar is hidden on each switch outside the
		/// Tutorial stage and the re-show after the incoming panel never runs.
		/// </summary>
		private bool ShowGameProgress(UserInterface.UserInterfaceHelper.SceneType scene)
		{
		    return false;
		}

		/// <summary>
		/// The four game-start windows are the only scenes that trigger the fullscreen and banner
		/// ad logic in SwitchScenes.
		/// </summary>
		private bool ShowAdBanner(UserInterface.UserInterfaceHelper.SceneType scene)
		{
			return scene == UserInterface.UserInterfaceHelper.SceneType.GameWindowStartTimeAttack
				   || scene == UserInterface.UserInterfaceHelper.SceneType.GameWindowStartValetParking
				   || scene == UserInterface.UserInterfaceHelper.SceneType.GameWindowStartFreeRide
				   || scene == UserInterface.UserInterfaceHelper.SceneType.GameWindowStartLostInAction;
		}

		/// <summary>
		/// Fills the shared trophy name table from the toolbar's time-attack names, in the order
		/// off, bronze, silver, gold.
		/// </summary>
		private void Start()
		{
			//задаём названия кубков
			UserInterface.UserInterfaceHelper.TrophyNames = new[]
			{
				Toolbar.TimeAttack.TrophyOffName,
				Toolbar.TimeAttack.TrophyBronzeName,
				Toolbar.TimeAttack.TrophySilverName,
				Toolbar.TimeAttack.TrophyGoldName,
			};
		}

		private void Update()
		{
			// Returning here before the flag is cleared leaves a pending BackButtonClicked set, so
			// the click takes effect once the rating or Facebook dialog closes.
			if (Rating.IsVisible)
			{
				return;
			}

			if (FacebookPermission.IsVisible)
			{
				return;
			}

			if (BackButtonClicked == false && Input.GetKeyDown(KeyCode.Escape) == false)
			{
				return;
			}

			// The flag is consumed before the scene check, so one click gives at most one back
			// action, even for scenes that ignore back.
			BackButtonClicked = false;

			switch (ActiveScene)
			{
				case UserInterface.UserInterfaceHelper.SceneType.CarMechanic:
				case UserInterface.UserInterfaceHelper.SceneType.StageLevels:

				    // From the mechanic or level picker, back leads to the start window of the
				    // current game mode; any other mode returns without switching.
				    switch (Managers.Runner.GameMode)
				    {
						case AppRunner.GameModeType.TimeAttack:
							BackToScene = UserInterface.UserInterfaceHelper.SceneType.GameWindowStartTimeAttack;
							break;

						case AppRunner.GameModeType.LostInAction:
							BackToScene = UserInterface.UserInterfaceHelper.SceneType.GameWindowStartLostInAction;
							break;

						case AppRunner.GameModeType.FreeRide:
							BackToScene = UserInterface.UserInterfaceHelper.SceneType.GameWindowStartFreeRide;
							break;

						case AppRunner.GameModeType.ValetParking:
							BackToScene = UserInterface.UserInterfaceHelper.SceneType.GameWindowStartValetParking;
							break;

						default:
							return;
				    }
					
					break;

				// GameControls and GamePause point at each other, so Escape toggles the pause menu
				// during a race.
				case UserInterface.UserInterfaceHelper.SceneType.GameControls:
					// Из экрана управления возвращаемся на экран стоп игры
					BackToScene = UserInterface.UserInterfaceHelper.SceneType.GamePause;
					break;

				case UserInterface.UserInterfaceHelper.SceneType.GamePause:
					// С экрана "стоп игры" возвращаемся на экран управления
					BackToScene = UserInterface.UserInterfaceHelper.SceneType.GameControls;
					break;

				case UserInterface.UserInterfaceHelper.SceneType.Settings:
					BackToScene = UserInterface.UserInterfaceHelper.SceneType.GamePause;
					break;

				// BackToScene keeps the value recorded when the store was entered; sub-pages are
				// redirected to the main store page below.
				case UserInterface.UserInterfaceHelper.SceneType.Store:
				case UserInterface.UserInterfaceHelper.SceneType.StoreFreeOffers:
				case UserInterface.UserInterfaceHelper.SceneType.StoreStars:
				case UserInterface.UserInterfaceHelper.SceneType.StoreCoins:
					break;

				// These scenes ignore back input, although the click was already consumed above.
				case UserInterface.UserInterfaceHelper.SceneType.None:
				case UserInterface.UserInterfaceHelper.SceneType.Quit:
				case UserInterface.UserInterfaceHelper.SceneType.LevelUp:
				case UserInterface.UserInterfaceHelper.SceneType.RateWindow:
				case UserInterface.UserInterfaceHelper.SceneType.GameWindowStartTimeAttack:
				case UserInterface.UserInterfaceHelper.SceneType.GameWindowStartFreeRide:
				case UserInterface.UserInterfaceHelper.SceneType.GameWindowStartLostInAction:
				case UserInterface.UserInterfaceHelper.SceneType.GameWindowStartValetParking:
				case UserInterface.UserInterfaceHelper.SceneType.GameWindowFinish:
				case UserInterface.UserInterfaceHelper.SceneType.GameTutorial:
				case UserInterface.UserInterfaceHelper.SceneType.GameFlashback:
					// do nothing
					return;

				default:
					return;
			}

			NGUITools.PlaySound(SoundBack);
			// Example: GamePause to Store records GamePause as BackToScene; Store to StoreCoins
			// leaves it unchanged; Escape on StoreCoins goes to Store, and Escape on Store then
			// goes to GamePause.
			if (ActiveScene == UserInterface.UserInterfaceHelper.SceneType.StoreCoins || ActiveScene == UserInterface.UserInterfaceHelper.SceneType.StoreStars || ActiveScene == UserInterface.UserInterfaceHelper.SceneType.StoreFreeOffers)
			{
				StartCoroutine(SwitchScenes(ActiveScene, UserInterface.UserInterfaceHelper.SceneType.Store));
			}
			else
			{
				StartCoroutine(SwitchScenes(ActiveScene, BackToScene));
			}
		}

		/// <summary>
		/// Sending the app to the background during a race opens the pause menu, which also pauses
		/// the race through the GameControls to GamePause path.
		/// </summary>
		private void OnApplicationPause(bool pauseStatus)
		{
			if (pauseStatus && ActiveScene == UserInterface.UserInterfaceHelper.SceneType.GameControls)
			{
				StartCoroutine(SwitchScenes(UserInterface.UserInterfaceHelper.SceneType.GamePause));
			}
		}

		/// <summary>
		/// Losing focus during a race opens the pause menu the same way as an application pause.
		/// </summary>
		private void OnApplicationFocus(bool focusStatus)
		{
			if (!focusStatus && ActiveScene == UserInterface.UserInterfaceHelper.SceneType.GameControls)
			{
				StartCoroutine(SwitchScenes(UserInterface.UserInterfaceHelper.SceneType.GamePause));
			}
		}

		/// <summary>
		/// Resets both scenes to None so the first switch has nothing to hide, then waits until the
		/// toolbar has shown.
		/// </summary>
		public IEnumerator Run()
		{
			Controls.RefreshInvertedOption();

		    LastScene = UserInterface.UserInterfaceHelper.SceneType.None;
		    ActiveScene = UserInterface.UserInterfaceHelper.SceneType.None;

			yield return StartCoroutine(Toolbar.Show(true));
		}

		/// <summary>
		/// Goes to BackToScene, not LastScene.
		/// </summary>
		public IEnumerator SwitchToLastScene()
		{
			return SwitchScenes(ActiveScene, BackToScene);
		}

		/// <summary>
		/// Uses the ActiveScene as it is at call time as the outgoing scene.
		/// </summary>
		public IEnumerator SwitchScenes(UserInterface.UserInterfaceHelper.SceneType to)
		{
			return SwitchScenes(ActiveScene, to);
		}

		public IEnumerator SwitchScenes(UserInterface.UserInterfaceHelper.SceneType from, UserInterface.UserInterfaceHelper.SceneType to)
		{
			// Waits in 0.1 second steps; there is no yield between leaving this loop and setting
			// the flag, so of several waiting switches only the first to resume proceeds, and the
			// rest see the flag again.
			if (SwitchingScenes)
			{
				while (SwitchingScenes)
				{
					yield return new WaitForSeconds(0.1f);
				}
			}

			// Once the run has ended by parking, crashing or being too slow, resuming from pause
			// opens the finish window instead of the race controls.
			if (GameManager.Parked || GameManager.Crashed || GameManager.TooSlow)
			{
				//если закончили игру, то не надо показывать паузу (крэш, парковка), выводим сообщение что надо ехать
				if (@from == UserInterface.UserInterfaceHelper.SceneType.GamePause && to == UserInterface.UserInterfaceHelper.SceneType.GameControls)
				{
					to = UserInterface.UserInterfaceHelper.SceneType.GameWindowFinish;
				}
			}

			// The banner is shown while the pause menu is up and hidden when leaving it.
			if (@from == UserInterface.UserInterfaceHelper.SceneType.GamePause)
			{
				AppAdvertisement.HideAd(AppAdvertisement.AdType.Banner);
			}

			if (to == UserInterface.UserInterfaceHelper.SceneType.GamePause)
			{
				AppAdvertisement.ShowAd(AppAdvertisement.AdType.Banner);
			}

			SwitchingScenes = true;

			LastScene = @from;
			ActiveScene = to;
			// Records where to return to from LevelUp, the level picker or the store.
			if (to == UserInterface.UserInterfaceHelper.SceneType.LevelUp || to == UserInterface.UserInterfaceHelper.SceneType.StageLevels || (IsStoreScene(to) && !IsStoreScene(@from)))
			{
				BackToScene = LastScene;
			}

            //скрываем верхний прогресс если надо
            if (!ShowGameProgress(to) && Managers.Runner.Stage != AppRunner.StageType.Tutorial)
			{
				Toolbar.GameProgress.Parent.SetActive(false);
			}

            //ставим гонку на паузу
			if (@from == UserInterface.UserInterfaceHelper.SceneType.GameControls && to == UserInterface.UserInterfaceHelper.SceneType.GamePause)
			{
				GameManager.PauseGame(true);
				Toolbar.ShowBackButton(true);
			}

            //запускаем анимацию меню паузы 
			if (to == UserInterface.UserInterfaceHelper.SceneType.GamePause && @from != UserInterface.UserInterfaceHelper.SceneType.Store)
			{
				StartCoroutine(Pause.Show(true));
			}

            //плавно скрываем старое меню
			switch (@from)
			{
				case UserInterface.UserInterfaceHelper.SceneType.None:
					break;

				case UserInterface.UserInterfaceHelper.SceneType.LevelUp:
					yield return StartCoroutine(LevelUp.Show(false));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.StageLevels:
					yield return StartCoroutine(LevelPicker.Show(false));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.CarMechanic:
					yield return StartCoroutine(Mechanic.Show(false));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.Settings:
					yield return StartCoroutine(Options.Show(false));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.Store:
					yield return StartCoroutine(Store.Show(false));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.StoreCoins:
					yield return StartCoroutine(StoreCoins.Show(false));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.StoreStars:
					yield return StartCoroutine(StoreStars.Show(false));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.StoreFreeOffers:
					yield return StartCoroutine(StoreFreeOffers.Show(false));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.GameControls:
					yield return StartCoroutine(Controls.Show(false));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.GameWindowStartTimeAttack:
					yield return StartCoroutine(GameGui.WindowStartTa.Show(false));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.GameWindowStartFreeRide:
					yield return StartCoroutine(GameGui.WindowStartFr.Show(false));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.GameWindowStartLostInAction:
					yield return StartCoroutine(GameGui.WindowStartLia.Show(false));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.GameWindowStartValetParking:
					yield return StartCoroutine(GameGui.WindowStartVp.Show(false));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.GameWindowFinish:
					yield return StartCoroutine(GameGui.WindowFinish.Show(false));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.GamePause:
					yield return StartCoroutine(Pause.Show(false));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.GameTutorial:
					yield return StartCoroutine(Tutorial.Show(false));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.GameFlashback:
					yield return StartCoroutine(Flashback.Show(false));

					break;
				default:
					throw new ArgumentOutOfRangeException("from");
			}

			if (to == UserInterface.UserInterfaceHelper.SceneType.GamePause && @from == UserInterface.UserInterfaceHelper.SceneType.Store)
			{
				StartCoroutine(Pause.Show(true));
			}

            //анимация показа нового меню или игравого гуи + запускаем игру если из паузы идём в игру
            //выбор реклама/меню
			if (ShowAdBanner(to) && Profiles.ProfilePlayer.PremiumUser == false)
			{
				var hold = false;

				// No fullscreen ad when the owned car has no fuel or is fully damaged, or when
				// coming from the mechanic.
				if (AppRunner.CarInfo.Owned != null)
				{
					// есть машина
					if (AppRunner.CarInfo.Owned.CurrentFuel == 0 || AppRunner.CarInfo.Owned.CurrentDamage == AppRunner.CarInfo.Owned.MaxDamage)
					{
						// нет топлива или разбита - не показываем рекламу
						hold = true;
					}
				}

				if (@from == UserInterface.UserInterfaceHelper.SceneType.CarMechanic)
				{
					// были в магазине - не показываем рекламу
					hold = true;
				}

				// A fullscreen ad needs no block flag, a successful park in the last run, no hold,
				// the counter at the configured frequency, a session number at the configured
				// minimum, and an available ad.
				if (!_blockFullscreenAd && GameGui.WindowFinish.RunInfo != null && GameGui.WindowFinish.RunInfo.ParkSuccess && hold == false &&
				   _fullscreenAdsCounter >= AppRunner.GameConfig.Settings.Advertising.FullscreenFrequency &&
					Managers.Profiles.Player.SessionNr >= Managers.Runner.Config.Settings.Advertising.ServeAdsFromSession &&
				   AppAdvertisement.IsAvailable(AppAdvertisement.AdType.Fullscreen))
				{
					// The target panel is not shown here: the flag is released, ActiveScene
					// becomes None, the counter restarts, and the target scene is handed to
					// ShowFullscreenAd.
					SwitchingScenes = false;
					
					ActiveScene = UserInterface.UserInterfaceHelper.SceneType.None;

					_fullscreenAdsCounter = 0;

					AppAdvertisement.ShowFullscreenAd(to);

					yield break;
				}

				// Reached on every game-start switch that shows no fullscreen ad, so a block from
				// the level picker lasts one switch.
				_blockFullscreenAd = false;
				
				// banner
				if (AppAdvertisement.IsAvailable(AppAdvertisement.AdType.Banner) && !AppAdvertisement.IsBannerVisible())
				{
					AppAdvertisement.ShowAd(AppAdvertisement.AdType.Banner);
				}
				
				// Counts this switch toward the next fullscreen ad, whether or not a banner was
				// shown.
				_fullscreenAdsCounter++;
			}

			switch (to)
			{
				case UserInterface.UserInterfaceHelper.SceneType.None:
					break;

				case UserInterface.UserInterfaceHelper.SceneType.LevelUp:
					yield return StartCoroutine(LevelUp.Show(true));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.StageLevels:
					// если попал на уровни - блокируем полноэкранную рекламу
					_blockFullscreenAd = true;

					yield return StartCoroutine(LevelPicker.Show(true));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.CarMechanic:
					yield return StartCoroutine(Mechanic.Show(true));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.Settings:
					yield return StartCoroutine(Options.Show(true));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.Store:
					yield return StartCoroutine(Store.Show(true));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.StoreCoins:
					yield return StartCoroutine(StoreCoins.Show(true));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.StoreStars:
					yield return StartCoroutine(StoreStars.Show(true));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.StoreFreeOffers:
					yield return StartCoroutine(StoreFreeOffers.Show(true));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.GameControls:
					yield return StartCoroutine(Controls.Show(true));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.GameWindowStartTimeAttack:
					yield return StartCoroutine(GameGui.WindowStartTa.Show(true));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.GameWindowStartFreeRide:
					yield return StartCoroutine(GameGui.WindowStartFr.Show(true));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.GameWindowStartLostInAction:
					yield return StartCoroutine(GameGui.WindowStartLia.Show(true));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.GameWindowStartValetParking:
					yield return StartCoroutine(GameGui.WindowStartVp.Show(true));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.GameWindowFinish:
					yield return StartCoroutine(GameGui.WindowFinish.Show(true));
					break;

				// Nothing to do, because the pause panel was already started above.
				case UserInterface.UserInterfaceHelper.SceneType.GamePause:
					break;

				case UserInterface.UserInterfaceHelper.SceneType.GameTutorial:
					yield return StartCoroutine(Tutorial.Show(true));
					break;

				case UserInterface.UserInterfaceHelper.SceneType.GameFlashback:
					yield return StartCoroutine(Flashback.Show(true));
					break;

				default:
					throw new ArgumentOutOfRangeException("to");
			}

			if (ShowGameProgress(to) && Managers.Runner.Stage != AppRunner.StageType.Tutorial)
			{
				Toolbar.GameProgress.Parent.SetActive(true);
			}

			if (@from == UserInterface.UserInterfaceHelper.SceneType.GamePause && to == UserInterface.UserInterfaceHelper.SceneType.GameControls)
			{
				GameManager.PauseGame(false);
				Toolbar.ShowBackButton(false);
			}

			// Waits one frame before releasing the flag, so a queued switch starts no earlier than
			// the next frame.
			yield return null;

			SwitchingScenes = false;
		}

		/// <summary>
		/// Refreshes the level-up panel with the event data before switching, so the panel holds
		/// the new values when it animates in.
		/// </summary>
		protected override void PlayerOnLevelUp(Profiles.LevelUpEventArgs e)
		{
			LevelUp.Refresh(e);
			StartCoroutine(SwitchScenes(UserInterface.UserInterfaceHelper.SceneType.LevelUp));
		}
	}
}
