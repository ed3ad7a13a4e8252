namespace UserInterface
{
    using Management;
    using Plugins.Google.Analytics;
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// <see cref="UserInterface.FacebookHelper"/>
    /// <para/>
    /// Шаблон страницы Facebook
    /// </summary>
    public class FacebookHelper : UserInterfaceHelper
    {
        #region Variables Public

        public GameObject LoginButton;

        public GameObject InviteButton;

        public GameObject LoggedInPanel;

        public UITexture Avatar;

        public UILabel Name;

        public UILabel LoginReward;

        public UILabel InviteReward;

        #endregion

        #region Variables: Private

        private bool _loadedAvatar;
        private bool _loadedName;

        #endregion

        /// <summary>
        /// Use this for initialization
        /// </summary>
        private void Start()
        {
            // Hidden until the menu calls Show; Show(true) activates it through the base class.
            this.InterfaceObject.SetActive(false);

            // Both state views start hidden so neither flashes before RefreshPanels knows whether
            // a Facebook session exists.
            if (this.LoginButton != null)
            {
                this.LoginButton.SetActive(false);
            }

            if (this.LoggedInPanel != null)
            {
                this.LoggedInPanel.SetActive(false);
            }
        }

        #region Methods

        /// <summary>
        /// Show/Hide the user interface
        /// </summary>
        /// <param name="visible">Shows/hides the interface</param>
        /// <returns>
        /// The <see cref="T:System.Collections.IEnumerator"/>.
        /// </returns>
        public override IEnumerator Show(bool visible)
        {
            if (visible)
            {
                // Refresh runs before the base show coroutine so labels and panels are already set
                // when the page appears.
                this.Refresh();
            }

            yield return this.StartCoroutine(base.Show(visible));
        }

        #endregion

        #region Methods: Service

        /// <summary>
        /// Refresh the user interface
        /// </summary>
        private void Refresh()
        {
            // Если API Facebook ещё не инициализирован
            if (!AppFacebooks.Initialized)
            {
                // Подписка к событию инициализации
                AppFacebooks.OnInitialize -= this.AppFacebookOnOnInitialize;
                AppFacebooks.OnInitialize += this.AppFacebookOnOnInitialize;
            }
            else
            {
                this.RefreshPanels();
            }
        }

        /// <summary>
        /// Обновление панелей пользовательского интерфейса
        /// </summary>
        private void RefreshPanels()
        {
            if (AppFacebooks.LoggedIn)
            {
                // Обновление данных пользователя
                this.Name.text = string.Format(GameLocalization.Game.Facebook.Welcome, AppFacebooks.UserName);

                this.InviteReward.text = string.Format(
                    GameLocalization.Game.Facebook.InviteReward,
                    Managers.Runner.Config.Settings.Facebook.InviteReward.ToString());

                // Загрузка данных профиля
                if (!this._loadedName || !this._loadedAvatar)
                {
                    // Profile data loads once per helper; the flags stay true afterwards, so
                    // reopening the page does not fetch again. A failed fetch leaves them false
                    // and retries on the next Show.
                    AppFacebooks.GetPlayerData(
                     successData =>
                     {
                         if (successData)
                         {
                             this.Name.text = string.Format(GameLocalization.Game.Facebook.Welcome, AppFacebooks.UserName);
                             this._loadedName = true;

                             // The avatar is requested only after the name succeeds, so a failed
                             // profile call never fetches the picture.
                             this.StartCoroutine(AppFacebooks.GetAvatar(successAvatar =>
                             {
                                 if (successAvatar)
                                 {
                                     this._loadedAvatar = true;
                                     this.Avatar.mainTexture = AppFacebooks.Avatar;
                                 }
                             }));
                         }
                     });
                }
            }
            else
            {
                // LoginReward is optional in the scene, so a page without the label still shows
                // the login button.
                if (this.LoginReward != null)
                {
                    this.LoginReward.text = string.Format(
                        GameLocalization.Game.Facebook.LoginReward,
                        Managers.Runner.Config.Settings.Facebook.LoginReward.ToString());

                    // The reward hint is hidden once the profile records a completed Facebook
                    // login, so the bonus is not advertised twice.
                    this.LoginReward.gameObject.SetActive(!Managers.Profiles.Player.FacebookLoginDone);
                }
            }

            // Показ кнопки "Подключиться", если не авторизован
            if (this.LoginButton != null)
            {
                // Unlike the reward label, these null checks let a page layout omit either panel.
                this.LoginButton.SetActive(!AppFacebooks.LoggedIn);
            }

            // Показ панели, если залогинен, и кнопки "Пригласить друзей"
            if (this.LoggedInPanel != null)
            {
                this.LoggedInPanel.SetActive(AppFacebooks.LoggedIn);
            }
        }

        #endregion

        #region Events Handlers

        /// <summary>
        /// АПИ Facebook инициализирован
        /// </summary>
        private void AppFacebookOnOnInitialize()
        {
            // Отписка от события
            AppFacebooks.OnInitialize -= this.AppFacebookOnOnInitialize;

            // Unsubscribing first keeps a repeated initialize event from refreshing this page
            // again; Refresh drops an earlier subscription before it subscribes, so each Show
            // before init leaves one handler.
            this.RefreshPanels();
        }

        /// <summary>
        /// Кнопка "Подключиться"
        /// </summary>
        private void BtnFacebook()
        {
            // Hidden while the login dialog is open to block a second login request; RefreshPanels
            // shows it again if the login did not take.
            this.LoginButton.SetActive(false);

            AppFacebooks.Login(() =>
            {
                // Оценка
                if (AppFacebooks.LoggedIn)
                {
                    Management.AppRunner.Rate(Management.AppRunner.RatingSystemStarterType.FacebookConnect);
                }

                // Обновление данных
                this.RefreshPanels();
            });
        }

        /// <summary>
        /// Кнопка "Пригласить друзей"
        /// </summary>
        private void BtnFacebookInvite()
        {
            // Hidden until the invite callback returns, on success or failure, to block
            // overlapping invite dialogs.
            this.InviteButton.SetActive(false);

            AppFacebooks.InviteFriends((success, invitations) =>
            {
                if (success)
                {
                    // Оценка
                    Management.AppRunner.Rate(Management.AppRunner.RatingSystemStarterType.FacebookInvite);

                    // Начисление вознаграждения за приглашение
                    Managers.Profiles.ActionEarn(0, invitations * Managers.Runner.Config.Settings.Facebook.InviteReward, 0);

                    // Coins are InviteReward per invited friend, e.g. 3 invitations at a reward of
                    // 50 earn 150. The analytics value is the invitation count, not the coins.
                    GoogleAnalytics.SendEvent("social", "facebook", "invite", invitations);
                }

                this.InviteButton.SetActive(true);
            });
        }

        /// <summary>
        /// Кнопка "Выход"
        /// </summary>
        private void BtnFacebookLogout()
        {
        }

        /// <summary>
        /// Кнопка "Мне нравится!"
        /// </summary>
        private void BtnFacebookLike()
        {
        }

        #endregion
    }
}
