/*
 * Runs the main menu page: it shows or hides the rate, +1, Google sign-in, news and ad-banner
 * widgets around the base show animation, and lays out the buttons according to which of them are
 * visible. Show sets the achievement mark and the banner before base.Show and decides button
 * visibility after it. RefreshGooglePlus then moves the rate and +1 buttons higher when the
 * sign-in button is shown. The +1 reward spans two calls: BtnPlusOne sets an instance flag and a
 * profile flag, and OnApplicationPause grants the reward on resume only while both are still set.
 */
namespace UserInterface
{
    using Base;
    using JetBrains.Annotations;
    using Management;
    using Plugins.Google.Analytics;
    using Plugins.Google.Android;
    using Profiles;
    using System;
    using System.Collections;
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// UI главного меню
    /// </summary>
    public class MainMenuHelper : UserInterfaceHelper
    {
        #region Variables Public

        /// <summary>
        /// Подсказка с задачами
        /// </summary>
        [SerializeField]
        public GameObject Tooltip;

        /// <summary>
        /// Кнопка оценки игры
        /// </summary>
        [SerializeField]
        public GameObject Rate;

        /// <summary>
        /// Кнопка +1 Google+
        /// </summary>
        [SerializeField]
        public GameObject PlusOne;

        /// <summary>
        /// Кнопка входа в Google+
        /// </summary>
        [SerializeField]
        public GameObject GoogleSignIn;

        /// <summary>
        /// Метка "Вход в Google+"
        /// </summary>
        [SerializeField]
        public UILabel GoogleSignInLabel;

        /// <summary>
        /// Количество монет за +1 Google+
        /// </summary>
        [SerializeField]
        public UILabel PlusOneReward;

        /// <summary>
        /// Холдер новостей
        /// </summary>
        public GameObject NewsHolder;

        /// <summary>
        /// Бэкграунд новостей
        /// </summary>
        public UISprite NewsBackground;

        /// <summary>
        /// Бэкграунд полосы прокрутки
        /// </summary>
        public UISprite NewsScrollBackground;

        /// <summary>
        /// Панель новостей
        /// </summary>
        public UIPanel NewsPanel;

        /// <summary>
        /// Текст новостей
        /// </summary>
        public UILabel NewsLabel;

        /// <summary>
        /// Коллайдер текста новостей
        /// </summary>
        public BoxCollider NewsLabelCollider;

        /// <summary>
        /// Метка показа новых достижений
        /// </summary>
        [SerializeField]
        public UILabel AchiNew;

        /// <summary>
        /// Холдер рекламного баннера
        /// </summary>
        public GameObject SmasherAdHolder;

        /// <summary>
        /// Рекламный баннер
        /// </summary>
        public UITexture SmasherAd;

        /// <summary>
        /// Коллайдер рекламного баннера
        /// </summary>
        public BoxCollider SmasherAdBox;

        #endregion

        #region Variables: Private

        /// <summary>
        /// Выполнить проверку +1 при появлении игры
        /// </summary>
        private bool _checkPlusOneOnEnabled;

        #endregion

        /// <summary>
        /// Awake is called when the script instance is being loaded.
        /// </summary>
        private void Awake()
        {
            // Awake runs before Start, and Start hides NewsHolder again. The holder is switched on
            // here so that the draggable panel's position reset and the enabling of its scroll bar
            // happen while the holder is active.
            this.InterfaceObject.SetActive(true);

            this.NewsHolder.SetActive(true);
            var draggablePanel = this.NewsPanel.GetComponent<UIDraggablePanel>();
            draggablePanel.ResetPosition();
            draggablePanel.verticalScrollBar.gameObject.SetActive(true);
        }

        /// <summary>
        /// Use this for initialization
        /// </summary>
        private void Start()
        {
            // The page is lowered to y -150, and every widget that Show may reveal starts hidden;
            // Show decides their visibility later.
            this.InterfaceObject.transform.localPosition = new Vector3(0.0f, -150.0f, 0.0f);
            this.Tooltip.SetActive(false);
            this.Rate.SetActive(false);
            this.PlusOne.SetActive(false);
            this.GoogleSignIn.SetActive(false);
            this.NewsHolder.SetActive(false);
        }

        /// <summary>
        /// Use on application pause
        /// </summary>
        /// <param name="pauseStatus">if set to <c>true</c> [pause status].</param>
        private void OnApplicationPause(bool pauseStatus)
        {
            // Only resuming (pauseStatus false) is handled; going to the background does nothing.
            if (pauseStatus)
            {
                return;
            }

            // Both flags must be set. The profile flag is saved by BtnPlusOne, but the instance
            // flag lives only in this object, so a resume after the app was restarted grants
            // nothing.
            if (this._checkPlusOneOnEnabled && Managers.Profiles.Player.GooglePlusOneCheck)
            {
                // Both flags are cleared before paying out, so the reward is granted once: later
                // resumes fail the check, and GooglePlusOneDone keeps the +1 button hidden in
                // Show. The amount is passed as the second argument of ActionEarn.
                this._checkPlusOneOnEnabled = false;
                Managers.Profiles.Player.GooglePlusOneCheck = false;
                Managers.Profiles.Player.GooglePlusOneDone = true;
                Managers.Profiles.ActionEarn(0, Managers.Runner.Config.Settings.Economy.GooglePlusOneReward, 0);
            }
        }

        #region Methods

        /// <summary>
        /// Show/Hide the user interface
        /// </summary>
        /// <param name="visible">Shows/hides the interface</param>
        /// <returns>IEnumerator for coroutine</returns>
        public override IEnumerator Show(bool visible)
        {
            // The tooltip is hidden in both directions; when showing, it is restarted only after
            // the animation.
            this.Tooltip.SetActive(false);

            if (!visible)
            {
                // When hiding, the buttons, news and banner are switched off before the base hide
                // runs.
                this.Rate.SetActive(false);
                this.PlusOne.SetActive(false);
                this.NewsHolder.SetActive(false);
                this.GoogleSignIn.SetActive(false);
                this.SmasherAdHolder.SetActive(false);
            }
            else
            {
                // Проверить видел ли новые достижения
                this.AchiNew.gameObject.SetActive(Managers.Profiles.Player.Achievements.Any(a => !a.HaveSeen));

                // Настройка рекламного баннера
                this.SmasherAd.transform.localPosition =
                    new Vector3(
                        Managers.Runner.Config.Settings.SmasherAd.PosX,
                        Managers.Runner.Config.Settings.SmasherAd.PosY,
                        0.0f);
                // The texture is assigned and made pixel perfect before the collider is sized, so
                // the click box matches the texture's size; for example, a 300×100 texture gives a
                // 300×100×1 box.
                this.SmasherAd.mainTexture = AppMenu.SmasherAdTexture;
                this.SmasherAd.MakePixelPerfect();
                this.SmasherAdBox.size = new Vector3(this.SmasherAd.localSize.x, this.SmasherAd.localSize.y, 1.0f);
            }

            // Waits for the base show or hide coroutine; the code below runs only after it
            // finishes, and only when showing.
            yield return this.StartCoroutine(base.Show(visible));

            if (visible)
            {
                // Показываем подсказку в конце обучения 
                if (Managers.Profiles.Player.TutorialDone)
                {
                    // The tooltip appears after a short delay, and only once the tutorial is done.
                    this.StartCoroutine(this.ShowTooltip(this.Tooltip, TooltipShortDelay));
                }

                // Show buttons
                this.Rate.SetActive(!Managers.Profiles.Player.RatingCompleted
                    && Managers.Profiles.Player.RatingAttempts >= Managers.Runner.Config.Settings.RatingSystem.MaxAttempts
                    && Managers.Runner.Config.Settings.RatingSystem.MenuRateEnabled
                    && Application.internetReachability != NetworkReachability.NotReachable);
                // The rate button above is shown only when rating is not completed, RatingAttempts
                // has reached MaxAttempts, menu rating is enabled and the network is reachable.
                // The +1 reward label is filled even if the +1 button stays hidden.
                this.PlusOneReward.text = Management.AppRunner.GameConfig.Settings.Economy.GooglePlusOneReward.ToString();
                // The +1 button needs the Google Play market, a reachable network and an unclaimed
                // +1 reward.
                this.PlusOne.SetActive(!Managers.Profiles.Player.GooglePlusOneDone
                    && Application.internetReachability != NetworkReachability.NotReachable
                    && GameVariables.Market == GameVariables.MarketType.GooglePlay);
                // Each button's position depends on whether the other is active, so both SetActive
                // calls must come first. With both visible, rate sits at (-80,240) and +1 at
                // (80,220); with only one visible, it is centered at x 0.
                this.Rate.transform.localPosition = this.PlusOne.activeSelf
                    ? new Vector3(-80.0f, 240.0f, 0.0f)
                    : new Vector3(0.0f, 240.0f, 0.0f);
                this.PlusOne.transform.localPosition = this.Rate.activeSelf
                    ? new Vector3(80.0f, 220.0f, 0.0f)
                    : new Vector3(0.0f, 220.0f, 0.0f);
                // Must run after the positions above, because it may replace them with ones 100
                // units higher when the sign-in button is visible.
                this.RefreshGooglePlus();

                // Обновление новостей
                this.NewsLabel.text = Management.AppMenu.News;
                // The collider's center is offset half the label's width to the right and half its
                // height down, so the box covers the text from the label's origin. For example, a
                // 400×120 label gives center (200,-60) and size (400,120,0).
                this.NewsLabelCollider.center = new Vector3(
                    this.NewsLabel.localSize.x * 0.5f,
                    this.NewsLabel.localSize.y * -0.5f,
                    0.0f);
                this.NewsLabelCollider.size = new Vector3(
                    this.NewsLabel.localSize.x,
                    this.NewsLabel.localSize.y,
                    0.0f);
                // The news holder stays hidden when the news string is null or empty, even though
                // the collider was still sized.
                this.NewsHolder.SetActive(!string.IsNullOrEmpty(Management.AppMenu.News));

                // Показать баннер?
                this.SmasherAdHolder.SetActive(Managers.Runner.Config.Settings.SmasherAd.ShowAd);
            }
        }

        #endregion

        #region Methods: Service

        /// <summary>
        /// Кнопка входа
        /// </summary>
        public void RefreshGooglePlus()
        {
            // Проверка авторизации уже выполняется
            if (Management.AppMenu.GooglePlusAutoLogging)
            {
                // While automatic login is in progress, the method returns without touching the
                // label or the button, so the sign-in button keeps the state Start or Show left it
                // in.
                return;
            }

            this.GoogleSignInLabel.text = GameLocalization.Game.GooglePlus.SignIn;

            // The reward line is appended only until the sign-in reward has been claimed.
            if (!Managers.Profiles.Player.GooglePlusSingInDone)
            {
                this.GoogleSignInLabel.text += Environment.NewLine + string.Format(
                    GameLocalization.Game.GooglePlus.SignInReward,
                    Management.AppRunner.GameConfig.Settings.Economy.GooglePlusSignInReward);
            }

            // The sign-in button is shown only when the user is not authenticated.
            this.GoogleSignIn.SetActive(!Management.AppGooglePlus.IsAuthenticated);

            if (this.GoogleSignIn.activeSelf)
            {
                // With the sign-in button showing, rate and +1 move up 100 units, to (-80,340) and
                // (80,320), or to x 0 when the other button is hidden.
                this.Rate.transform.localPosition = this.PlusOne.activeSelf
                    ? new Vector3(-80.0f, 340.0f, 0.0f)
                    : new Vector3(0.0f, 340.0f, 0.0f);
                this.PlusOne.transform.localPosition = this.Rate.activeSelf
                    ? new Vector3(80.0f, 320.0f, 0.0f)
                    : new Vector3(0.0f, 320.0f, 0.0f);
            }
        }

        #endregion

        #region Events Handlers

        /// <summary>
        /// Переключение сцены по нижним кнопкам
        /// </summary>
        /// <param name="scene">Номер сцены</param>
        private void BottomButtonClick(SceneType scene)
        {
            // Clicks are ignored while a scene switch is already running, so a second switch does
            // not start on top of it.
            if (Managers.Menu.SwitchingScenes)
            {
                return;
            }

            this.ShowScene(scene);
        }

        /// <summary>
        /// Кнопка рейтинга
        /// </summary>
        [UsedImplicitly]
        private void BtnRate()
        {
            GoogleAndroid.Rate();
            // Setting RatingCompleted makes the rate condition in Show false from now on, so the
            // button stays hidden.
            Managers.Profiles.Player.RatingCompleted = true;

            this.Rate.SetActive(false);
        }

        /// <summary>
        /// СмэшерАд
        /// </summary>
        [UsedImplicitly]
        private void BtnSmasherAd()
        {
            // Открытие браузера
            Application.OpenURL(Management.AppRunner.GameConfig.Settings.SmasherAd.ClickUrl);
        }

        /// <summary>
        /// Клик по кнопке +1
        /// </summary>
        [UsedImplicitly]
        private void BtnPlusOne()
        {
            // Откроем Google+ страницу и ждём возврата + 1 на неё
            if (!Managers.Profiles.Player.GooglePlusOneDone)
            {
                // Метки для G+
                this.PlusOne.SetActive(false);
                // The reward is not granted here: both flags are set and the profile is saved, and
                // the payout waits for OnApplicationPause on resume. Hiding the button keeps it
                // from being pressed twice.
                this._checkPlusOneOnEnabled = true;
                Managers.Profiles.Player.GooglePlusOneCheck = true;
                Managers.Profiles.Save(true, false);
                GoogleAnalytics.SendEvent("social", "google", "plus_one_menu", 1);

                GoogleAndroid.Rate();
            }
        }

        /// <summary>
        /// Кнопка входа
        /// </summary>
        [UsedImplicitly]
        private void BtnGoogleSignIn()
        {
            // The button stays hidden until the sign-in callback runs. The callback ignores the
            // success flag and calls RefreshGooglePlus, which shows the button again if the user
            // is still not authenticated.
            this.GoogleSignIn.SetActive(false);

            GoogleAnalytics.SendEvent("social", "G+", "sign_in_menu", 1);

            Management.AppGooglePlus.SignIn(b => this.RefreshGooglePlus(), false);
        }

        #endregion
    }
}
