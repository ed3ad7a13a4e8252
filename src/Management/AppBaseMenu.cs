using Base;

using Profiles;

using UnityEngine;

using UserInterface;

namespace Management
{
    public abstract class AppBaseMenu : BaseBehaviour
    {
        /// <summary>
        /// Корневой игровой объект для интерфейса.
        /// </summary>
        public GameObject GuiRoot;

        /// <summary>
        /// Камера интерфейса.
        /// </summary>
        public Camera GuiCamera;

        /// <summary>
        /// Ширина экрана для пиксельного перфекта.
        /// </summary>
        public int PixelPerfectWidth;

        /// <summary>
        /// Звук нажатия.
        /// </summary>
        public AudioClip SoundClick;

        /// <summary>
        /// Звук ошибки.
        /// </summary>
        public AudioClip SoundError;

        /// <summary>
        /// Звук перехода назад.
        /// </summary>
        public AudioClip SoundBack;

        /// <summary>
        /// Gets the managers.
        /// </summary>
        public MainMenuManagers Managers { get; protected set; }

        /// <summary>
        /// А мы вообще переходим сейчас на другую сцену?
        /// </summary>
        public bool SwitchingScenes { get; protected set; }

        /// <summary>
        /// Переход назад после нажатия кнопки.
        /// </summary>
        protected bool BackButtonClicked { get; set; }

        /// <summary>
        /// Вызывается при повышении профиля.
        /// </summary>
        /// <param name="e">Аргументы, описывающие повышение уровня.</param>
        protected virtual void PlayerOnLevelUp(LevelUpEventArgs e)
        {
        }

        /// <summary>
        /// Awakes this instance.
        /// </summary>
        private void Awake()
        {
            // Включаем корневой объект интерфейса.
            GuiRoot.SetActive(true);
            
            // Получаем корневой объект Ngui.
            GuiCamera.clearFlags = CameraClearFlags.Depth;
            UserInterfaceHelper.NguiRoot = GuiRoot.GetComponent<UIRoot>();
            
            // Пиксельный перфект.
            UserInterfaceHelper.PixelPerfectWidth = PixelPerfectWidth;
            // The NGUI root height is scaled so the UI width equals PixelPerfectWidth. For
            // example, width 1280 on a 1920x1080 screen gives 720.
            var calculatedHeight = Mathf.FloorToInt((float)PixelPerfectWidth / Screen.width * Screen.height);
            // The height is forced even, for example 721 becomes 720, so half-height positions
            // land on whole pixels.
            if (calculatedHeight % 2 == 1)
            {
                calculatedHeight--;
            }
            UserInterfaceHelper.NguiRoot.manualHeight = calculatedHeight;

            // Звуки.
            UserInterfaceHelper.SoundClick = SoundClick;
            UserInterfaceHelper.SoundError = SoundError;
            UserInterfaceHelper.SoundBack = SoundBack;

            // Заполняем менеджеры.
            Managers = new MainMenuManagers(this);
            UserInterfaceHelper.Managers = Managers;

            // Инициализируем менеджеры.
            Managers.Initialize();

            NGUITools.soundVolume = Managers.Profiles.Options.Sound.MuteSound ? 0 : 1;
        }

        /// <summary>
        /// Обработка нажатия кнопки "назад".
        /// </summary>
        public void BackClick()
        {
            BackButtonClicked = true;
        }
    }
}
