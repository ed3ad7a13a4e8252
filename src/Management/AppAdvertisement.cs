using System;
using System.Collections.Generic;
using System.Linq;

using Base;

using Management.Advertisement;

using UnityEngine;

using UserInterface;

namespace Management
{
    /// <summary>
    /// Singleton that ranks ad network wrappers by the priorities in the advertising config and
    /// rotates each ad type through them in that order. Every call into a network is wrapped in a
    /// check file, so a crash inside the network leaves evidence and that network/type pair is
    /// switched off in the player profile on the next run.
    /// </summary>
    public class AppAdvertisement : BaseBehaviour
    {
        private static AppAdvertisement _instance;

        /// <summary>
        /// These lists hold indices into Wrappers, not the wrappers themselves. The index equals
        /// wrapper.Number, which Initialize sets as a byte, so more than 256 wrappers would wrap
        /// around.
        /// </summary>
        private readonly List<byte> _offerWallWrappers = new List<byte>();
        private readonly List<byte> _fullscreenWrappers = new List<byte>();
        private readonly List<byte> _videoWrappers = new List<byte>();
        private readonly List<byte> _bannerWrappers = new List<byte>();
        public List<AdvertisementWrapper> Wrappers = new List<AdvertisementWrapper>();

        private bool _initialized;

        /// <summary>
        /// Per-type rotation counters. The next wrapper is counter % list count, so the counters
        /// only ever grow and the modulo keeps the index in range.
        /// </summary>
        private int _bannerShows;
        private int _offerWallShows;
        private int _fullscreenShows;
        private int _videoShows;

        /// <summary>
        /// Типы рекламных сетей.
        /// </summary>
        public enum AdNetworkType
        {
            /// <summary>
            /// TapJoy - 1.
            /// </summary>
            TapJoy = 1,
            /// <summary>
            /// AdColony - 2.
            /// </summary>
            AdColony = 2,
            /// <summary>
            /// Vungle - 3.
            /// </summary>
            Vungle = 3,
            /// <summary>
            /// UnityAds - 4.
            /// </summary>
            UnityAds = 4,
            /// <summary>
            /// Chartboost - 5.
            /// </summary>
            Chartboost = 5,
            /// <summary>
            /// SponsorPay - 6.
            /// </summary>
            SponsorPay = 6,
            /// <summary>
            /// AdBuddiz - 7.
            /// </summary>
            AdBuddiz = 7,
            /// <summary>
            /// AdMob - 8.
            /// </summary>
            AdMob = 8,
            /// <summary>
            /// HeyZap - 9.
            /// </summary>
            HeyZap = 9,
            /// <summary>
            /// AppLovin - 10.
            /// </summary>
            AppLovin = 10,
            /// <summary>
            /// AmazonAds - 11.
            /// </summary>
            AmazonAds = 11,
            /// <summary>
            /// iAd - 12.
            /// </summary>
            iAd = 12,
            /// <summary>
            /// RevMob - 13.
            /// </summary>
            RevMob = 13,
            /// <summary>
            /// Tappx - 14.
            /// </summary>
            Tappx = 14
        }

        /// <summary>
        /// Типы рекламы.
        /// </summary>
        public enum AdType
        {
            /// <summary>
            /// Оффер-валл.
            /// </summary>
            OfferWall,
            /// <summary>
            /// Фуллскрин.
            /// </summary>
            Fullscreen,
            /// <summary>
            /// Видео.
            /// </summary>
            Video,
            /// <summary>
            /// Баннер.
            /// </summary>
            Banner
        }

        /// <summary>
        /// Типы видео-рекламы.
        /// </summary>
        public enum VideoType
        {
            /// <summary>
            /// Аддмы без вознаграждения.
            /// </summary>
            None,
            /// <summary>
            /// Дозаправка.
            /// </summary>
            Refuel,
            /// <summary>
            /// Ремонт.
            /// </summary>
            Repair,
            /// <summary>
            /// Перезапуск круга.
            /// </summary>
            Flashback,
            /// <summary>
            /// Пропустить круг.
            /// </summary>
            SkipLevel,
        }

        /// <summary>
        /// Awakes this instance.
        /// </summary>
        private void Awake()
        {
            // The first instance to wake keeps the slot, and later copies never replace it. Every
            // static entry point dereferences _instance, so calling one before any Awake throws
            // NullReferenceException.
            if (_instance == null)
            {
                _instance = this;
            }
        }

        /// <summary>
        /// Получить текущий инстанс объекта.
        /// </summary>
        /// <returns> Экземпляр менеджера рекламы. </returns>
        public static AppAdvertisement GetInstance()
        {
            return _instance;
        }

        /// <summary>
        /// Проверяет, есть ли в данный момент доступная реклама заданного типа.
        /// </summary>
        public static bool IsAvailable(AdType type)
        {
            return IsAvailable(type, VideoType.None);
        }

        /// <summary>
        /// Проверяет, есть ли в данный момент доступная реклама заданного типа.
        /// </summary>
        /// <param name="type"> Тип рекламы. </param>
        /// <param name="video"> Тип видео-рекламы. </param>
        /// <returns>
        ///     <c>true</c>, если есть активное объявление; иначе,
        ///     <c>false</c> .
        /// </returns>
        public static bool IsAvailable(AdType type, VideoType video)
        {
            switch (type)
            {
                case AdType.Banner:
                    return _instance.IsBannerAvailable();
                case AdType.OfferWall:
                    return _instance.IsOfferWallAvailable();
                case AdType.Fullscreen:
                    return _instance.IsFullscreenAvailable();
                case AdType.Video:
                    return _instance.IsVideoAvailable(video);
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }

        /// <summary>
        /// Показывает объявления заданного типа.
        /// </summary>
        /// <param name="type"> Тип рекламы. </param>
        public static void ShowAd(AdType type)
        {
            ShowAd(type, VideoType.None);
        }

        /// <summary>
        /// Показывает объявления заданного типа.
        /// </summary>
        /// <param name="type"> Тип рекламы. </param>
        /// <param name="video"> Тип видео-рекламы. </param>
        public static void ShowAd(AdType type, VideoType video)
        {
            switch (type)
            {
                case AdType.Banner:
                    _instance.ShowBanner();
                    break;
                case AdType.OfferWall:
                    _instance.ShowOfferWall();
                    break;
                case AdType.Fullscreen:
                    _instance.ShowFullscreen();
                    break;
                case AdType.Video:
                    _instance.ShowVideo(video);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }

        /// <summary>
        /// Показывает фуллскрин-рекламу.
        /// </summary>
        /// <param name="sceneAfter"> Сцена, которая будет загружена после закрытия фуллскрина. </param>
        public static void ShowFullscreenAd(UserInterfaceHelper.SceneType sceneAfter)
        {
            _instance.ShowFullscreen(sceneAfter);
        }

        /// <summary>
        /// Проверяет, видим ли баннер.
        /// </summary>
        /// <returns>
        ///     <c>true</c>, если баннер видим; иначе, <c>false</c> .
        /// </returns>
        public static bool IsBannerVisible()
        {
            return _instance.IsBannerVisibleInstance();
        }

        /// <summary>
        /// Убирает рекламу заданного типа.
        /// </summary>
        /// <param name="type"> Тип рекламы. </param>
        public static void HideAd(AdType type)
        {
            if (type == AdType.Banner)
            {
                _instance.HideBanner();
            }
        }

        /// <summary>
        /// Инициализация объекта.
        /// </summary>
        /// <param name="config"> The config. </param>
        /// <param name="gameSession"> Номер игровой сессии. </param>
        public void Initialize(SettingsAdvertising config, int gameSession)
        {
            // Skip only when both this instance and the runner say ads are ready. A fresh instance
            // (new scene) still rebuilds its lists, but it does not re-initialize networks that
            // the runner already started.
            if (_initialized && UserInterfaceHelper.Managers.Runner.AdsInitialized)
            {
                return;
            }

            // Очищаем списки.
            _bannerWrappers.Clear();
            _offerWallWrappers.Clear();
            _fullscreenWrappers.Clear();
            _videoWrappers.Clear();
            // Every wrapper gets a Number matching its position in Wrappers, even the ones that
            // are turned off, so stored indices stay valid.
            for (var i = 0; i < Wrappers.Count; i++)
            {
                var wrapper = Wrappers[i];
                var settings = config.AdNetworks.FirstOrDefault(n => n.AdNetwork == wrapper.AdNetwork);
                // A network counts as configured only if at least one type has a positive
                // priority. All zeros, or no entry at all, disables the wrapper and deactivates
                // its GameObject.
                if (settings != null && settings.OfferWall + settings.Fullscreen + settings.Video + settings.Banner > 0)
                {
                    // Если приоритет больше 0, то задаем и активируем объект.
                    wrapper.Disabled = settings.Disabled;
                    wrapper.Banner = settings.Banner;
                    wrapper.OfferWall = settings.OfferWall;
                    wrapper.Fullscreen = settings.Fullscreen;
                    wrapper.Video = settings.Video;
                    wrapper.gameObject.SetActive(true);
                }
                else
                {
                    // Иначе - выключаем.
                    wrapper.gameObject.SetActive(false);
                    wrapper.Disabled = true;
                }

                // The cast to byte truncates. Index 256 would become 0 and point at the wrong
                // wrapper.
                wrapper.Number = (byte)i;
            }

            // Заполняем массив обёрток баннеров в соответствии с приоритетом.
            foreach (var wrapper in Wrappers
                .Where(w => !w.Disabled && w.Banner > 0)
                .OrderBy(w => w.Banner)
                .Where(wrapper => CheckAdNetwork((byte)wrapper.AdNetwork, (byte)AdType.Banner)))
            {
                _bannerWrappers.Add(wrapper.Number);
            }

            // Заполняем массив обёрток оффер-валлов в соответствии с приоритетом.
            foreach (var wrapper in Wrappers
                .Where(w => !w.Disabled && w.OfferWall > 0)
                .OrderBy(w => w.OfferWall)
                .Where(wrapper => CheckAdNetwork((byte)wrapper.AdNetwork, (byte)AdType.OfferWall)))
            {
                _offerWallWrappers.Add(wrapper.Number);
            }

            // Fullscreen ads are skipped until the session count reaches ServeAdsFromSession. For
            // example, with a threshold of 3, sessions 1 and 2 leave _fullscreenWrappers empty and
            // ShowFullscreen does nothing.
            if (gameSession >= config.ServeAdsFromSession)
            {
                // Заполняем массив обёрток фуллскринов в соответствии с приоритетом.
                foreach (var wrapper in Wrappers
                    .Where(w => !w.Disabled && w.Fullscreen > 0)
                    .OrderBy(w => w.Fullscreen)
                    .Where(wrapper => CheckAdNetwork((byte)wrapper.AdNetwork, (byte)AdType.Fullscreen)))
                {
                    _fullscreenWrappers.Add(wrapper.Number);
                }
            }

            // Заполняем массив обёрток, которые видео-аддмы, в соответствии с приоритетом.
            foreach (var wrapper in Wrappers
                .Where(w => !w.Disabled && w.Video > 0)
                .OrderBy(w => w.Video)
                .Where(wrapper => CheckAdNetwork((byte)wrapper.AdNetwork, (byte)AdType.Video)))
            {
                _videoWrappers.Add(wrapper.Number);
            }

            // Если есть, то инициализируем все нужные объекты.
            if (!UserInterfaceHelper.Managers.Runner.AdsInitialized && Application.internetReachability != NetworkReachability.NotReachable)
            {
                // Networks run with type 255, meaning "initialization", are listed once per ad
                // type they serve. IsInitialized makes the repeat calls no-ops.
                InitializeWrapper(_bannerWrappers);
                InitializeWrapper(_offerWallWrappers);
                InitializeWrapper(_fullscreenWrappers);
                InitializeWrapper(_videoWrappers);
                // This is set only when there is connectivity. Offline, the next Initialize call
                // tries again.
                UserInterfaceHelper.Managers.Runner.AdsInitialized = true;
            }
            // The lists are built even without network initialization, so availability checks run
            // but depend on each wrapper's own state.
            _initialized = true;
        }

        /// <summary>
        /// Инициализация обёрток.
        /// </summary>
        /// <param name="myWrappers"> Обертки рекламных сетей. </param>
        private void InitializeWrapper(IEnumerable<byte> myWrappers)
        {
            foreach (var wn in myWrappers)
            {
                // Включена ли реклама в этой рекламной сети.
                var adNetworkEnabled = CheckAdNetwork((byte)Wrappers[wn].AdNetwork, 255);
                if (Wrappers[wn].IsInitialized || !adNetworkEnabled)
                {
                    continue;
                }

                try
                {
                    // The check file must exist before Initialize. If the process dies inside it,
                    // the file survives, and the next launch blocks the network in CheckAdNetwork.
                    CreateCheckFile((byte)Wrappers[wn].AdNetwork, 255);
                    Wrappers[wn].Initialize();
                    Wrappers[wn].IsInitialized = true;
                    UpdateAdCheck((byte)Wrappers[wn].AdNetwork, 255, true);
                }
                catch(Exception)
                {
                    // A managed exception is recorded as disabled right away and the file is
                    // removed, unlike a hard crash, which is caught on the next launch.
                    Wrappers[wn].IsInitialized = false;
                    UpdateAdCheck((byte)Wrappers[wn].AdNetwork, 255, false);
                }
            }
        }

        /// <summary>
        /// Проверяет, можно ли показывать этот тип рекламы в данной рекламной сети.
        /// </summary>
        /// <param name="network"> Рекламная сеть. </param>
        /// <param name="type"> Тип рекламы. </param>
        /// <returns> <c>true</c>, если можно; иначе, <c>false</c> . </returns>
        private bool CheckAdNetwork(byte network, byte type)
        {
            // Если показ заблокирован в профиле, то не инициализируем её.
            if (UserInterfaceHelper.Managers.Profiles.Player.Ads.Exists(a => !a.Enabled && a.AdNetwork == network && a.AdType == type))
            {
                return false;
            }

            // Если файл-проверка существует, то что-то пошло не так при запуске игры в ней,
            // блокируем в профиле и удаляем файл.
            var fileName = GameVariables.ProfileFolder + string.Format("a_{0}_{1}", network, type);
            // A leftover file means the last guarded call never reached UpdateAdCheck. The new
            // entry leaves Enabled at its default.
            if (System.IO.File.Exists(fileName))
            {
                Plugins.Google.Analytics.GoogleAnalytics.SendEvent("AdErrors", type == 255 ? "Initialization" : ((AdType)type).ToString(), ((AdNetworkType)network).ToString(), 0);
                UserInterfaceHelper.Managers.Profiles.Player.Ads.RemoveAll(a => a.AdNetwork == network && a.AdType == type);
                UserInterfaceHelper.Managers.Profiles.Player.Ads.Add(new Profiles.ProfileAds { AdNetwork = network, AdType = type, Created = DateTime.Now });
                // The file is deleted so the block is recorded only once. After that, the profile
                // entry alone keeps the network off.
                System.IO.File.Delete(fileName);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Создает файл-проверку перед потенциально опасной инициализацией, который будет удален
        /// после успешной инициализации.
        /// </summary>
        /// <param name="network"> Рекламная сеть. </param>
        /// <param name="type"> Тип рекламы. </param>
        private void CreateCheckFile(byte network, byte type)
        {
            // Failures to create the file are swallowed. The guarded call then runs without crash
            // detection.
            try
            {
                var fileName = GameVariables.ProfileFolder + string.Format("a_{0}_{1}", network, type);
                using (System.IO.File.Create(fileName))
                {
                    // Создаём файл только для того, чтобы можно было определить, закрылась ли игра сразу либо при инициализации рекламных сетей.
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Обновляет статус рекламы в профиле.
        /// </summary>
        /// <param name="network"> Рекламная сеть. </param>
        /// <param name="type"> Тип рекламы. </param>
        /// <param name="adEnabled"> <c>true</c>, если реклама активна; иначе, <c>false</c> . </param>
        private void UpdateAdCheck(byte network, byte type, bool adEnabled)
        {
            try
            {
                // This is called after a call returns normally. Deleting the file marks it as
                // survived, and the profile entry is replaced so that each network/type has at
                // most one entry.
                var fileName = GameVariables.ProfileFolder + string.Format("a_{0}_{1}", network, type);
                if (System.IO.File.Exists(fileName))
                {
                    System.IO.File.Delete(fileName);
                }
                if (!adEnabled)
                {
                    Plugins.Google.Analytics.GoogleAnalytics.SendEvent("AdErrors", type == 255 ? "Initialization" : ((AdType)type).ToString(), ((AdNetworkType)network).ToString(), 0);
                }
                UserInterfaceHelper.Managers.Profiles.Player.Ads.RemoveAll(a => a.AdNetwork == network && a.AdType == type);
                UserInterfaceHelper.Managers.Profiles.Player.Ads.Add(new Profiles.ProfileAds { AdNetwork = network, AdType = type, Created = DateTime.Now, Enabled = adEnabled });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Проверяет, видим ли баннер.
        /// </summary>
        /// <returns>
        ///     <c>true</c>, если баннер видим; иначе, <c>false</c> .
        /// </returns>
        protected bool IsBannerVisibleInstance()
        {
            foreach (var wn in _bannerWrappers)
            {
                if (Wrappers[wn].IsVisible)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Убирает баннер.
        /// </summary>
        protected void HideBanner()
        {
            foreach (var wn in _bannerWrappers)
            {
                if (Wrappers[wn].IsVisible)
                {
                    Wrappers[wn].HideBanner();
                }
            }
        }

        /// <summary>
        /// Показывает баннер.
        /// </summary>
        protected void ShowBanner()
        {
            // An empty list makes this a no-op and avoids a modulo by zero.
            if (_bannerWrappers.Count == 0)
            {
                return;
            }

            // The counter only advances after a show, so repeated shows cycle through the
            // networks. For example, with 3 wrappers, shows 0,1,2,3 pick indices 0,1,2,0.
            var nextBannerAd = _bannerShows % _bannerWrappers.Count;
            CreateCheckFile((byte)Wrappers[_bannerWrappers[nextBannerAd]].AdNetwork, (byte)AdType.Banner);
            Wrappers[_bannerWrappers[nextBannerAd]].ShowBanner();
            UpdateAdCheck((byte)Wrappers[_bannerWrappers[nextBannerAd]].AdNetwork, (byte)AdType.Banner, true);
            _bannerShows++;
        }

        /// <summary>
        /// Показывает оффер-валл.
        /// </summary>
        protected void ShowOfferWall()
        {
            if (_offerWallWrappers.Count == 0)
            {
                return;
            }

            var nextOffersWallAd = _offerWallShows % _offerWallWrappers.Count;
            CreateCheckFile((byte)Wrappers[_offerWallWrappers[nextOffersWallAd]].AdNetwork, (byte)AdType.OfferWall);
            Wrappers[_offerWallWrappers[nextOffersWallAd]].ShowOfferWall();
            UpdateAdCheck((byte)Wrappers[_offerWallWrappers[nextOffersWallAd]].AdNetwork, (byte)AdType.OfferWall, true);
            _offerWallShows++;
        }

        /// <summary>
        /// Показывает фуллскрин.
        /// </summary>
        protected void ShowFullscreen()
        {
            ShowFullscreen(null);
        }

        /// <summary>
        /// Показывает фуллскрин.
        /// </summary>
        /// <param name="sceneAfter"> Сцена, которая будет загружена после закрытия фуллскрина. </param>
        protected void ShowFullscreen(UserInterfaceHelper.SceneType? sceneAfter)
        {
            if (_fullscreenWrappers.Count == 0)
            {
                return;
            }

            var nextFullscreenAd = _fullscreenShows % _fullscreenWrappers.Count;
            CreateCheckFile((byte)Wrappers[_fullscreenWrappers[nextFullscreenAd]].AdNetwork, (byte)AdType.Fullscreen);
            Wrappers[_fullscreenWrappers[nextFullscreenAd]].ShowFullscreen(sceneAfter);
            UpdateAdCheck((byte)Wrappers[_fullscreenWrappers[nextFullscreenAd]].AdNetwork, (byte)AdType.Fullscreen, true);
            _fullscreenShows++;
        }

        /// <summary>
        /// Показывает видеоролик.
        /// </summary>
        /// <param name="video"> Тип видео-рекламы. </param>
        protected void ShowVideo(VideoType video)
        {
            if (_videoWrappers.Count == 0)
            {
                return;
            }

            var nextVideoAd = _videoShows % _videoWrappers.Count;
            CreateCheckFile((byte)Wrappers[_videoWrappers[nextVideoAd]].AdNetwork, (byte)AdType.Video);
            Wrappers[_videoWrappers[nextVideoAd]].ShowVideo(video);
            UpdateAdCheck((byte)Wrappers[_videoWrappers[nextVideoAd]].AdNetwork, (byte)AdType.Video, true);
            _videoShows++;
        }

        /// <summary>
        /// Проверяет, есть ли в данный момент доступный баннер.
        /// </summary>
        /// <returns> <c>true</c>, если есть; иначе, <c>false</c> . </returns>
        protected bool IsBannerAvailable()
        {
            if (!_initialized)
            {
                return false;
            }

                // In loop mode, the search starts at the current rotation position and advances
                // the counter past unavailable networks, so the next show starts from the one that
                // was found. Otherwise it always scans from the highest priority and sets the
                // counter to the index found.
                if (AppRunner.GameConfig.Settings.Advertising.PlayInALoop)
                {
                    // An empty list skips this loop, which keeps the modulo from dividing by zero.
                    for (var i = _bannerWrappers.Count; i > 0; i--)
                    {
                        var certainBannerAd = _bannerShows % _bannerWrappers.Count;
                        CreateCheckFile((byte)Wrappers[_bannerWrappers[certainBannerAd]].AdNetwork, (byte)AdType.Banner);
                        var isAvailable = Wrappers[_bannerWrappers[certainBannerAd]].IsBannerAvaliable();
                        UpdateAdCheck((byte)Wrappers[_bannerWrappers[certainBannerAd]].AdNetwork, (byte)AdType.Banner, true);
                        if (isAvailable)
                        {
                            return true;
                        }
                        _bannerShows++;
                    }
                }
                else
                {
                    for (var i = 0; i < _bannerWrappers.Count; i++)
                    {
                        // The counter is set to i before checking, so a successful ShowBanner
                        // shows exactly this wrapper. A failed full scan leaves it at the last
                        // index.
                        _bannerShows = i;
                        CreateCheckFile((byte)Wrappers[_bannerWrappers[i]].AdNetwork, (byte)AdType.Banner);
                        var isAvailable = Wrappers[_bannerWrappers[i]].IsBannerAvaliable();
                        UpdateAdCheck((byte)Wrappers[_bannerWrappers[i]].AdNetwork, (byte)AdType.Banner, true);
                        if (isAvailable)
                        {
                            return true;
                        }
                    }
                }
            return false;
        }

        /// <summary>
        /// Проверяет, есть ли в данный момент доступный оффер-валл.
        /// </summary>
        /// <returns>
        ///     <c>true</c>, если есть; иначе, <c>false</c> .
        /// </returns>
        protected bool IsOfferWallAvailable()
        {
            if (!_initialized)
            {
                return false;
            }

                if (AppRunner.GameConfig.Settings.Advertising.PlayInALoop)
                {
                    for (var i = _offerWallWrappers.Count; i > 0; i--)
                    {
                        var certainOffersWallAd = _offerWallShows % _offerWallWrappers.Count;
                        CreateCheckFile((byte)Wrappers[_offerWallWrappers[certainOffersWallAd]].AdNetwork, (byte)AdType.OfferWall);
                        var isAvailable = Wrappers[_offerWallWrappers[certainOffersWallAd]].IsOfferWallAvaliable();
                        UpdateAdCheck((byte)Wrappers[_offerWallWrappers[certainOffersWallAd]].AdNetwork, (byte)AdType.OfferWall, true);
                        if (isAvailable)
                        {
                            return true;
                        }
                        _offerWallShows++;
                    }
                }
                else
                {
                    for (var i = 0; i < _offerWallWrappers.Count; i++)
                    {
                        _offerWallShows = i;
                        CreateCheckFile((byte)Wrappers[_offerWallWrappers[i]].AdNetwork, (byte)AdType.OfferWall);
                        var isAvailable = Wrappers[_offerWallWrappers[i]].IsOfferWallAvaliable();
                        UpdateAdCheck((byte)Wrappers[_offerWallWrappers[i]].AdNetwork, (byte)AdType.OfferWall, true);
                        if (isAvailable)
                        {
                            return true;
                        }
                    }
                }
            return false;
        }

        /// <summary>
        /// Проверяет, есть ли в данный момент доступный фуллскрин.
        /// </summary>
        /// <returns> <c>true</c>, если есть; иначе, <c>false</c> . </returns>
        protected bool IsFullscreenAvailable()
        {
            if (!_initialized)
            {
                return false;
            }

                if (AppRunner.GameConfig.Settings.Advertising.PlayInALoop)
                {
                    for (var i = _fullscreenWrappers.Count; i > 0; i--)
                    {
                        var certainFullscreenAd = _fullscreenShows % _fullscreenWrappers.Count;
                        CreateCheckFile((byte)Wrappers[_fullscreenWrappers[certainFullscreenAd]].AdNetwork, (byte)AdType.Fullscreen);
                        var isAvailable = Wrappers[_fullscreenWrappers[certainFullscreenAd]].IsFullscreenAvaliable();
                        UpdateAdCheck((byte)Wrappers[_fullscreenWrappers[certainFullscreenAd]].AdNetwork, (byte)AdType.Fullscreen, true);
                        if (isAvailable)
                        {
                            return true;
                        }
                        _fullscreenShows++;
                    }
                }
                else
                {
                    for (var i = 0; i < _fullscreenWrappers.Count; i++)
                    {
                        _fullscreenShows = i;
                        CreateCheckFile((byte)Wrappers[_fullscreenWrappers[i]].AdNetwork, (byte)AdType.Fullscreen);
                        var isAvailable = Wrappers[_fullscreenWrappers[i]].IsFullscreenAvaliable();
                        UpdateAdCheck((byte)Wrappers[_fullscreenWrappers[i]].AdNetwork, (byte)AdType.Fullscreen, true);
                        if (isAvailable)
                        {
                            return true;
                        }
                    }
                }
            return false;
        }

        /// <summary>
        /// Проверяет, есть ли в данный момент доступное видео.
        /// </summary>
        /// <param name="video"> Тип видео-рекламы. </param>
        /// <returns> <c>true</c>, если есть; иначе, <c>false</c> . </returns>
        protected bool IsVideoAvailable(VideoType video)
        {
            if (!_initialized)
            {
                return false;
            }

                // Same rotation rules as the banner check. Video also reports each hit and miss
                // per network to analytics.
                if (AppRunner.GameConfig.Settings.Advertising.PlayInALoop)
                {
                    for (var i = _videoWrappers.Count; i > 0; i--)
                    {
                        var certainVideoAd = _videoShows % _videoWrappers.Count;
                        CreateCheckFile((byte)Wrappers[_videoWrappers[certainVideoAd]].AdNetwork, (byte)AdType.Video);
                        var isAvailable = Wrappers[_videoWrappers[certainVideoAd]].IsVideoAvailable(video);
                        UpdateAdCheck((byte)Wrappers[_videoWrappers[certainVideoAd]].AdNetwork, (byte)AdType.Video, true);
                        if (isAvailable)
                        {
                            Plugins.Google.Analytics.GoogleAnalytics.SendEvent("Ads", "video +", Wrappers[_videoWrappers[certainVideoAd]].AdNetwork.ToString(), 1);
                            return true;
                        }
                        Plugins.Google.Analytics.GoogleAnalytics.SendEvent("Ads", "video -", Wrappers[_videoWrappers[certainVideoAd]].AdNetwork.ToString(), 1);
                        _videoShows++;
                    }
                }
                else
                {
                    for (var i = 0; i < _videoWrappers.Count; i++)
                    {
                        _videoShows = i;
                        CreateCheckFile((byte)Wrappers[_videoWrappers[i]].AdNetwork, (byte)AdType.Video);
                        var isAvailable = Wrappers[_videoWrappers[i]].IsVideoAvailable(video);
                        UpdateAdCheck((byte)Wrappers[_videoWrappers[i]].AdNetwork, (byte)AdType.Video, true);
                        if (isAvailable)
                        {
                            return true;
                        }
                    }
                }
            return false;
        }
    }
}
