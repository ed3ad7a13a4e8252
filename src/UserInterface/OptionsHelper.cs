/*
 * Runs the settings page: Show paints every checkbox sprite from the profile options, and hiding
 * the page saves the profile. Each Option handler flips or sets one profile option, repaints its
 * sprite and, when the matching in-game object exists, pushes the change into it. Some options are
 * coupled: acceleration invert and acceleration on press clear each other, the three reflection
 * sprites act as one radio group, and reflections above 0 require high-quality cars while turning
 * high quality off resets reflections to 0. The info buttons swap the options panel for a help
 * panel, and BtnInfoBack swaps it back.
 */
namespace UserInterface
{
    using Plugins.Google.Analytics;
    using Plugins.Google.Android;
    using Profiles;
    using System.Collections;
    using UnityEngine;
    using Management;
    using JetBrains.Annotations;

    /// <summary>
    /// <see cref="UserInterface.OptionsHelper"/>
    /// <para/>
    /// Шаблон настроек
    /// </summary>
    public class OptionsHelper : UserInterfaceHelper
    {
        #region Variables Public

        /// <summary>
        /// Выбор языка
        /// </summary>
        public UIPopupList LanguageMenu;

        /// <summary>
        /// Значок Off
        /// </summary>
        public string CheckboxOff;

        /// <summary>
        /// Значок On
        /// </summary>
        public string CheckboxOn;

        /// <summary>
        /// Заголовок страницы
        /// </summary>
        public UILabel Title;

        /// <summary>
        /// Панель настроек
        /// </summary>
        public GameObject OptionsHolder;

        /// <summary>
        /// Панель с информацией
        /// </summary>
        public GameObject InfoHolder;

        /// <summary>
        /// Холдер метки Off-On на панели с информацией
        /// </summary>
        public GameObject InfoOnOffLabels;

        /// <summary>
        /// Информация 1 выкл.
        /// </summary>
        public GameObject Info1_Off;

        /// <summary>
        /// Информация 1 вкл.
        /// </summary>
        public GameObject Info1_On;

        /// <summary>
        /// Информация 2 выкл.
        /// </summary>
        public GameObject Info2_Off;

        /// <summary>
        /// Информация 2 вкл.
        /// </summary>
        public GameObject Info2_On;

        /// <summary>
        /// Информация 3 выкл.
        /// </summary>
        public GameObject Info3_Off;

        /// <summary>
        /// Информация 3 вкл.
        /// </summary>
        public GameObject Info3_On;

        /// <summary>
        /// Информация 4
        /// </summary>
        public GameObject Info4;

        /// <summary>
        /// Флаг видимости уведомлений
        /// </summary>
        public UISprite Notifications;

        /// <summary>
        /// Флаг вибрации
        /// </summary>
        public UISprite Vibrations;

        /// <summary>
        /// Флаг инверсии акселерометра
        /// </summary>
        public UISprite AccelInvert;

        /// <summary>
        /// Флаг нажатия на кнопки в акселерометре
        /// </summary>
        public UISprite AccelPress;

        /// <summary>
        /// Флаг высоко качества машин
        /// </summary>
        public UISprite HighQualityCars;

        /// <summary>
        /// Флаг высоко качества окружения
        /// </summary>
        public UISprite HighQualityEnv;

        /// <summary>
        /// Флаг режима реализма
        /// </summary>
        public UISprite RealisticMode;

        /// <summary>
        /// Флаг рулеметра
        /// </summary>
        public UISprite TiltSteering;

        /// <summary>
        /// Флаг высоко качества отражений (0)
        /// </summary>
        public UISprite Reflections0;

        /// <summary>
        /// Флаг высоко качества отражений (1)
        /// </summary>
        public UISprite Reflections1;

        /// <summary>
        /// Флаг высоко качества отражений (2)
        /// </summary>
        public UISprite Reflections2;

        /// <summary>
        /// Флаг выключения музыки
        /// </summary>
        public UISprite MuteMusic;

        /// <summary>
        /// Флаг выключения звуков
        /// </summary>
        public UISprite MuteSound;

        /// <summary>
        /// Флаг инвертирования кнопок интерфейса
        /// </summary>
        public UISprite InvertLayout;

        /// <summary>
        /// Прозрачность кнопок управления
        /// </summary>
        public UISlider LayoutAlpha;

        /// <summary>
        /// Панель состояния Facebook
        /// </summary>
        public GameObject Facebook;

        /// <summary>
        /// Панель состояния Facebook публикации
        /// </summary>
        public GameObject FacebookPublishing;

        /// <summary>
        /// Кнопка разрешения публикации на Facebook
        /// </summary>
        public GameObject FacebookPublishingAllow;

        /// <summary>
        /// Кнопка запрета публикации на Facebook
        /// </summary>
        public GameObject FacebookPublishingDisallow;

        /// <summary>
        /// Кнопка входа в GooglePlus
        /// </summary>
        [SerializeField]
        public GameObject GoogleSignIn;

        /// <summary>
        /// Кнопка входа в GooglePlus при деактивированной кнопке
        /// </summary>
        [SerializeField]
        public UIImageButton GoogleSignInButton;

        /// <summary>
        /// Кнопка выхода из GooglePlus
        /// </summary>
        [SerializeField]
        public GameObject GoogleSignOut;

        /// <summary>
        /// Кнопка выхода из GooglePlus при деактивированной кнопке
        /// </summary>
        [SerializeField]
        public UIImageButton GoogleSignOutButton;

        /// <summary>
        /// Метка входа в Google+
        /// </summary>
        [SerializeField]
        public UILabel GoogleSignInLabel;

        #endregion

        #region Variables: Private

        /// <summary>
        /// Awake is called when the script instance is being loaded.
        /// </summary>
        private void Awake()
        {
            // Copies this page's checkbox sprite names into static fields of UserInterfaceHelper,
            // where every helper can read them; Awake runs before any Start.
            UserInterfaceHelper.CheckboxOnSpriteName = this.CheckboxOn;
            UserInterfaceHelper.CheckboxOffSpriteName = this.CheckboxOff;
        }

        /// <summary>
        /// Use this for initialization
        /// </summary>
        private void Start()
        {
            // The page starts hidden until Show is called.
            this.InterfaceObject.SetActive(false);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Show/Hide the user interface
        /// </summary>
        /// <param name="visible">Shows/hides the interface</param>
        /// <returns>IEnumerator for coroutine</returns>
        public override IEnumerator Show(bool visible)
        {
            // Each show returns to the main options view with the default title, in case the page
            // was last left on a help panel, then repaints all controls from the profile.
            if (visible)
            {
                this.Title.text = GameLocalization.Settings.Title;
                this.OptionsHolder.SetActive(true);
                this.InfoHolder.SetActive(false);
                this.Refresh();
            }
            else
            {
                // Save profile
                Managers.Profiles.Save(false, true);
            }

            // When hiding, the profile has already been saved before the base hide animation
            // starts.
            yield return this.StartCoroutine(base.Show(visible));
        }

        #endregion

        #region Methods: Service

        /// <summary>
        /// Repaints the Google sign-in and sign-out controls from the current authentication state.
        /// It is called from Refresh, from the sign-in and sign-out buttons and on a language
        /// change.
        /// </summary>
        public void RefreshGoogleButtons()
        {
            // Both buttons are disabled while automatic login is running; their objects are still
            // shown or hidden below.
            this.GoogleSignInButton.isEnabled = !AppMenu.GooglePlusAutoLogging;
            this.GoogleSignOutButton.isEnabled = !AppMenu.GooglePlusAutoLogging;

            this.GoogleSignInLabel.text = GameLocalization.Game.GooglePlus.SignIn;
            // The reward line is appended only when Managers exists and the sign-in reward has not
            // been claimed, so the base label is still set if Managers is null.
            if (Managers != null && !Managers.Profiles.Player.GooglePlusSingInDone)
            {
                this.GoogleSignInLabel.text +=
                    System.Environment.NewLine + string.Format(
                        GameLocalization.Game.GooglePlus.SignInReward,
                        AppRunner.GameConfig.Settings.Economy.GooglePlusSignInReward);
            }

            // Exactly one of sign-in or sign-out is active: sign-out when the user is
            // authenticated, sign-in when not.
            bool authenticated = AppGooglePlus.IsAuthenticated;
            this.GoogleSignIn.SetActive(!authenticated);
            this.GoogleSignOut.SetActive(authenticated);
        }

        /// <summary>
        /// Инициализация интерфейса
        /// </summary>
        protected override void Initialize()
        {
            // Subscribes once to the slider and the language list. UISlider.current and
            // UIPopupList.current are NGUI statics that hold the control raising the event.
            if (this.LayoutAlpha != null)
            {
                EventDelegate.Add(this.LayoutAlpha.onChange, () =>
                {
                    // Slider changes raised while IsVisible is false are not written to the
                    // profile.
                    if (!this.IsVisible)
                    {
                        return;
                    }

                    Managers.Profiles.Options.Graphics.LayoutAlpha = UISlider.current.value;
                });
            }

            // The language list has no visibility guard: every change writes the chosen value to
            // Options.Language.
            EventDelegate.Add(this.LanguageMenu.onChange, () => { Managers.Profiles.Options.Language = UIPopupList.current.value; });
        }

        /// <summary>
        /// Обновление пользовательского интерфейса
        /// </summary>
        private void Refresh()
        {
            // Repaints every checkbox from the profile, then refreshes the Google and Facebook
            // controls and the slider.
            ProfileOptions settings = Managers.Profiles.Options;

            this.UpdateOption(this.Notifications, settings.ShowNotifications);
            this.UpdateOption(this.Vibrations, settings.Controls.VibrateOnCrash);
            this.UpdateOption(HighQualityCars, settings.Graphics.HighQuality);
            this.UpdateOption(this.HighQualityEnv, settings.Graphics.HighQualityEnv);
            this.UpdateOption(this.AccelInvert, settings.Controls.AccelerationInvert);
            this.UpdateOption(this.AccelPress, settings.Controls.AccelerationOnPress);
            this.UpdateOption(this.InvertLayout, settings.Graphics.InvertLayout);
            this.UpdateOption(this.RealisticMode, settings.Controls.RealisticMode);
            this.UpdateOption(this.TiltSteering, settings.Controls.TiltSteering);
            // RealReflections is one integer shown as three radio sprites; for example, a value of
            // 1 turns on only Reflections1. A value outside 0–2 leaves all three off.
            this.UpdateOption(this.Reflections0, settings.Graphics.RealReflections == 0);
            this.UpdateOption(this.Reflections1, settings.Graphics.RealReflections == 1);
            this.UpdateOption(this.Reflections2, settings.Graphics.RealReflections == 2);
            this.UpdateOption(this.MuteMusic, settings.Sound.MuteMusic);
            this.UpdateOption(this.MuteSound, settings.Sound.MuteSound);

            this.RefreshGoogleButtons();
            this.RefreshFacebookButtons();

            // Нельзя вносить изменения в UI до его инициализации
            if (this.LayoutAlpha != null)
            {
                this.LayoutAlpha.value = settings.Graphics.LayoutAlpha;
            }
        }

        /// <summary>
        /// Обновление пользовательского интерфейса
        /// </summary>
        /// <param name="chkbox">UI чекбокс</param>
        /// <param name="enabled">Флаг состояния показа</param>
        private void UpdateOption(UISprite chkbox, bool enabled)
        {
            // Checkboxes that are not assigned are skipped, so a missing sprite does not stop the
            // rest of Refresh.
            if (chkbox == null)
            {
                return;
            }

            // Only the sprite name changes; the option value itself is stored by the caller.
            chkbox.spriteName = enabled ? this.CheckboxOn : this.CheckboxOff;
        }

        /// <summary>
        /// The publishing panel is shown only when logged in and StoryState is not 0. Inside it,
        /// StoryState -1 shows the Allow button and 1 shows the Disallow button.
        /// </summary>
        private void RefreshFacebookButtons()
        {
            this.Facebook.SetActive(AppFacebooks.LoggedIn);
            this.FacebookPublishing.SetActive(AppFacebooks.LoggedIn && AppFacebooks.StoryState != 0);
            this.FacebookPublishingAllow.SetActive(AppFacebooks.StoryState == -1);
            this.FacebookPublishingDisallow.SetActive(AppFacebooks.StoryState == 1);
        }

        #endregion

        #region Events Handlers

        #region Options

        /// <summary>
        /// Параметр Notifications
        /// </summary>
        [UsedImplicitly]
        private void OptionNotifications()
        {
            // Each toggle flips the profile value first, then repaints the sprite from that value,
            // so the sprite always matches the stored setting.
            Managers.Profiles.Options.ShowNotifications = !Managers.Profiles.Options.ShowNotifications;

            this.UpdateOption(this.Notifications, Managers.Profiles.Options.ShowNotifications);
        }

        /// <summary>
        /// Параметр ShakeOnCrash
        /// </summary>
        [UsedImplicitly]
        private void OptionVibrations()
        {
            Managers.Profiles.Options.Controls.VibrateOnCrash = !Managers.Profiles.Options.Controls.VibrateOnCrash;

            this.UpdateOption(this.Vibrations, Managers.Profiles.Options.Controls.VibrateOnCrash);
        }

        /// <summary>
        /// Параметр HighQuality
        /// </summary>
        [UsedImplicitly]
        private void OptionHighQuality()
        {
            Managers.Profiles.Options.Graphics.HighQuality = !Managers.Profiles.Options.Graphics.HighQuality;

            this.UpdateOption(this.HighQualityCars, Managers.Profiles.Options.Graphics.HighQuality);
            // Car parts are updated only when a car exists; the setting is stored either way.
            if (Car.Parts != null)
            {
                Car.Parts.SetQuality(Managers.Profiles.Options.Graphics.HighQuality);
            }

            // Turning high quality off forces reflections to 0, because OptionReflections1 and
            // OptionReflections2 require high-quality cars. There is no loop: OptionReflections0
            // never calls back into this method.
            if (!Managers.Profiles.Options.Graphics.HighQuality)
            {
                this.OptionReflections0();
            }
        }

        /// <summary>
        /// Параметр HighQualityEnv
        /// </summary>
        [UsedImplicitly]
        private void OptionHighEnvQuality()
        {
            Managers.Profiles.Options.Graphics.HighQualityEnv = !Managers.Profiles.Options.Graphics.HighQualityEnv;

            this.UpdateOption(this.HighQualityEnv, Managers.Profiles.Options.Graphics.HighQualityEnv);
            // The environment is updated live only when the in-game GUI exists, for example when
            // settings are opened during a race.
            if (Managers.AppGameGui != null)
            {
                Managers.AppGameGui.GameManager.SetEnvironmentQuality(Managers.Profiles.Options.Graphics.HighQualityEnv);
            }
        }

        /// <summary>
        /// Параметр InvertLayout
        /// </summary>
        [UsedImplicitly]
        private void OptionInvertLayout()
        {
            Managers.Profiles.Options.Graphics.InvertLayout = !Managers.Profiles.Options.Graphics.InvertLayout;

            this.UpdateOption(this.InvertLayout, Managers.Profiles.Options.Graphics.InvertLayout);
            // The control layout is mirrored at once only when the in-game GUI exists; otherwise
            // the stored value is used later.
            if (Managers.AppGameGui != null)
            {
                Managers.AppGameGui.Controls.RefreshInvertedOption();
            }
        }

        /// <summary>
        /// Параметр AccelInvert
        /// </summary>
        [UsedImplicitly]
        private void OptionAccelInvert()
        {
            Managers.Profiles.Options.Controls.AccelerationInvert = !Managers.Profiles.Options.Controls.AccelerationInvert;

            this.UpdateOption(this.AccelInvert, Managers.Profiles.Options.Controls.AccelerationInvert);

            // Invert and on-press acceleration are exclusive: any change to invert, on or off,
            // clears on-press.
            Managers.Profiles.Options.Controls.AccelerationOnPress = false;
            this.UpdateOption(this.AccelPress, false);
        }

        /// <summary>
        /// Параметр AccelOnPress
        /// </summary>
        [UsedImplicitly]
        private void OptionAccelPress()
        {
            Managers.Profiles.Options.Controls.AccelerationOnPress = !Managers.Profiles.Options.Controls.AccelerationOnPress;

            this.UpdateOption(this.AccelPress, Managers.Profiles.Options.Controls.AccelerationOnPress);

            // The mirror rule of OptionAccelInvert: any change to on-press clears invert.
            Managers.Profiles.Options.Controls.AccelerationInvert = false;
            this.UpdateOption(this.AccelInvert, false);
        }

        /// <summary>
        /// Параметр Realistic
        /// </summary>
        [UsedImplicitly]
        private void OptionRealisticMode()
        {
            Managers.Profiles.Options.Controls.RealisticMode = !Managers.Profiles.Options.Controls.RealisticMode;

            this.UpdateOption(this.RealisticMode, Managers.Profiles.Options.Controls.RealisticMode);
        }

        /// <summary>
        /// Параметр Tilt Steering
        /// </summary>
        [UsedImplicitly]
        private void OptionTilt()
        {
            Managers.Profiles.Options.Controls.TiltSteering = !Managers.Profiles.Options.Controls.TiltSteering;

            this.UpdateOption(this.TiltSteering, Managers.Profiles.Options.Controls.TiltSteering);
            // The in-game controls re-read the tilt option only when the in-game GUI exists.
            if (Managers.AppGameGui != null)
            {
                Managers.AppGameGui.Controls.RefreshTiltOption();
            }
        }

        /// <summary>
        /// Параметр MuteMusic
        /// </summary>
        [UsedImplicitly]
        private void OptionMuteMusic()
        {
            Managers.Profiles.Options.Sound.MuteMusic = !Managers.Profiles.Options.Sound.MuteMusic;

            this.UpdateOption(this.MuteMusic, Managers.Profiles.Options.Sound.MuteMusic);

            if (Managers.AppMenu != null)
            {
                // Both music coroutines are stopped by name before one is started, so rapid
                // toggling never leaves a stop and a play running together.
                Managers.AppMenu.StopCoroutine("StopMenuMusic");
                Managers.AppMenu.StopCoroutine("PlayMenuMusic");

                if (Managers.Profiles.Options.Sound.MuteMusic)
                {
                    Managers.AppMenu.StartCoroutine("StopMenuMusic");
                }
                else
                {
                    Managers.AppMenu.StartCoroutine("PlayMenuMusic");
                }
            }
        }

        /// <summary>
        /// Параметр MuteSound
        /// </summary>
        [UsedImplicitly]
        private void OptionMuteSound()
        {
            Managers.Profiles.Options.Sound.MuteSound = !Managers.Profiles.Options.Sound.MuteSound;

            this.UpdateOption(this.MuteSound, Managers.Profiles.Options.Sound.MuteSound);

            // Sound volume in game
            NGUITools.soundVolume = Managers.Profiles.Options.Sound.MuteSound ? 0 : 1;

            // Running game sounds are updated only when the in-game GUI exists.
            if (Managers.AppGameGui != null)
            {
                Managers.AppGameGui.GameManager.UpdateSounds();
            }
        }

        /// <summary>
        /// Параметр RealReflections (0)
        /// </summary>
        [UsedImplicitly]
        private void OptionReflections0()
        {
            // Selecting 0 has no quality requirement; it just repaints the three reflection
            // sprites as a radio group.
            Managers.Profiles.Options.Graphics.RealReflections = 0;

            this.UpdateOption(this.Reflections0, Managers.Profiles.Options.Graphics.RealReflections == 0);
            this.UpdateOption(this.Reflections1, Managers.Profiles.Options.Graphics.RealReflections == 1);
            this.UpdateOption(this.Reflections2, Managers.Profiles.Options.Graphics.RealReflections == 2);
        }

        /// <summary>
        /// Параметр RealReflections (1)
        /// </summary>
        [UsedImplicitly]
        private void OptionReflections1()
        {
            Managers.Profiles.Options.Graphics.RealReflections = 1;

            this.UpdateOption(this.Reflections0, Managers.Profiles.Options.Graphics.RealReflections == 0);
            this.UpdateOption(this.Reflections1, Managers.Profiles.Options.Graphics.RealReflections == 1);
            this.UpdateOption(this.Reflections2, Managers.Profiles.Options.Graphics.RealReflections == 2);

            // Если машины не HQ, то будут отображаться очень плохо
            if (!Managers.Profiles.Options.Graphics.HighQuality)
            {
                // Since HighQuality is false here, OptionHighQuality flips it to true and repaints
                // its sprite. It skips its own reset to reflections 0 because the value ends true,
                // so the selection of 1 is kept.
                this.OptionHighQuality();
            }
        }

        /// <summary>
        /// Параметр RealReflections (2)
        /// </summary>
        [UsedImplicitly]
        private void OptionReflections2()
        {
            Managers.Profiles.Options.Graphics.RealReflections = 2;

            this.UpdateOption(this.Reflections0, Managers.Profiles.Options.Graphics.RealReflections == 0);
            this.UpdateOption(this.Reflections1, Managers.Profiles.Options.Graphics.RealReflections == 1);
            this.UpdateOption(this.Reflections2, Managers.Profiles.Options.Graphics.RealReflections == 2);

            // Если машины не HQ, то будут отображаться очень плохо
            if (!Managers.Profiles.Options.Graphics.HighQuality)
            {
                // Same as for level 1: HighQuality goes from false to true, and reflections stay
                // at 2.
                this.OptionHighQuality();
            }
        }

        #endregion

        /// <summary>
        /// Кнопка Facebook Отключиться
        /// </summary>
        [UsedImplicitly]
        private void BtnFacebookDisconnect()
        {
            // Выход
            AppFacebooks.Logout();

            // Обновим UI
            this.Facebook.SetActive(false);
            // The Facebook panels are hidden directly after logout, without re-reading the
            // Facebook state.
            this.FacebookPublishing.SetActive(false);
        }

        /// <summary>
        /// Кнопка Facebook Публикация
        /// </summary>
        /// <param name="button">Кнопка нажатия</param>
        [UsedImplicitly]
        private void BtnFacebookPublishing(GameObject button)
        {
            // StoryState -1 hides the pressed button and asks for permission; the callback shows
            // it again and repaints Allow/Disallow from the resulting state. The early return
            // keeps the repaint below from running before the answer arrives.
            if (AppFacebooks.StoryState == -1)
            {
                button.SetActive(false);

                AppFacebooks.PermisionQuestionCallback(
                    b =>
                    {
                        button.SetActive(true);
                        this.FacebookPublishingAllow.SetActive(AppFacebooks.StoryState == -1);
                        this.FacebookPublishingDisallow.SetActive(AppFacebooks.StoryState == 1);
                    });
                return;
            }
            else if (AppFacebooks.StoryState == 1)
            {
                // Сбросить настройку разрешения публикаций, тогда будет показан диалог разрешения при след. публикации
                AppFacebooks.StoryState = -1;
            }

            // For example, a starting StoryState of 1 is reset to -1, so Allow shows and Disallow
            // hides. With StoryState 0, nothing changes and both stay hidden.
            this.FacebookPublishingAllow.SetActive(AppFacebooks.StoryState == -1);
            this.FacebookPublishingDisallow.SetActive(AppFacebooks.StoryState == 1);
        }

        /// <summary>
        /// Кнопка входа
        /// </summary>
        [UsedImplicitly]
        private void BtnGoogleSignIn()
        {
            // The sign-in button stays hidden until the callback runs; the callback ignores the
            // result flag and repaints from the actual authentication state.
            this.GoogleSignIn.SetActive(false);

            GoogleAnalytics.SendEvent("social", "G+", "sign_in_options", 1);

            Management.AppGooglePlus.SignIn(b => this.RefreshGoogleButtons(), false);
        }

        /// <summary>
        /// Кнопка выхода
        /// </summary>
        [UsedImplicitly]
        private void BtnGoogleSignOut()
        {
            // Signing out happens first, so the repaint that follows sees the user as not
            // authenticated.
            Management.AppGooglePlus.SignOut();
            GoogleAnalytics.SendEvent("social", "G+", "sign_out", 1);
            this.RefreshGoogleButtons();
        }

        /// <summary>
        /// Кнопка информации о параметрах
        /// </summary>
        /// <param name="option">Номер параметра</param>
        private void ShowInfo(byte option)
        {
            // Replaces the options panel with the help panel for options 1–4; any other value
            // leaves the previous title in place.
            this.OptionsHolder.SetActive(false);

            switch (option)
            {
                case 1:
                    this.Title.text = GameLocalization.Settings.ControlsInv;
                    break;
                case 2:
                    this.Title.text = GameLocalization.Settings.AccelInv;
                    break;
                case 3:
                    this.Title.text = GameLocalization.Settings.AccelPress;
                    break;
                case 4:
                    this.Title.text = GameLocalization.Settings.Expert;
                    break;
            }

            // Every space in the title is doubled; for example, "Accel Press" becomes "Accel
            // Press".
            this.Title.text = this.Title.text.Replace(" ", "  ");

            // Options 1–3 each show their own off/on pair together with the shared off/on labels.
            // Option 4 shows Info4 and hides those labels.
            this.Info1_Off.SetActive(option == 1);
            this.Info1_On.SetActive(option == 1);
            this.Info2_Off.SetActive(option == 2);
            this.Info2_On.SetActive(option == 2);
            this.Info3_Off.SetActive(option == 3);
            this.Info3_On.SetActive(option == 3);
            this.Info4.SetActive(option == 4);
            this.InfoOnOffLabels.SetActive(option != 4);

            this.InfoHolder.SetActive(true);
        }

        /// <summary>
        /// Кнопка 1 информации
        /// </summary>
        [UsedImplicitly]
        private void BtnInfo1()
        {
            this.ShowInfo(1);
        }

        /// <summary>
        /// Кнопка 2 информации
        /// </summary>
        [UsedImplicitly]
        private void BtnInfo2()
        {
            this.ShowInfo(2);
        }

        /// <summary>
        /// Кнопка 3 информации
        /// </summary>
        [UsedImplicitly]
        private void BtnInfo3()
        {
            this.ShowInfo(3);
        }

        /// <summary>
        /// Кнопка 4 информации
        /// </summary>
        [UsedImplicitly]
        private void BtnInfo4()
        {
            this.ShowInfo(4);
        }

        /// <summary>
        /// Кнопка "Назад" при просмотре параметров
        /// </summary>
        [UsedImplicitly]
        private void BtnInfoBack()
        {
            // Restores the state Show sets up: the options panel visible, the default title and
            // the help panel hidden.
            this.OptionsHolder.SetActive(true);
            this.Title.text = GameLocalization.Settings.Title;
            this.InfoHolder.SetActive(false);
        }

        /// <summary>
        /// Переключение языка
        /// </summary>
        private void OnLocalize()
        {
            // Runs when the language changes, so the sign-in label and its reward line are rebuilt
            // from the new localization strings.
            this.RefreshGoogleButtons();
        }

        #endregion
    }
}
