using Profiles;

using UnityEngine;

using Object = UnityEngine.Object;

namespace Management
{
    public class MainMenuManagers
    {
        /// <summary>
        /// The menu.
        /// </summary>
        public AppBaseMenu Menu;

        /// <summary>
        /// Initializes a new instance of the <see cref="MainMenuManagers" /> class.
        /// </summary>
        /// <param name="menu"> The menu. </param>
        public MainMenuManagers(AppBaseMenu menu)
        {
            Menu = menu;
        }

        /// <summary>
        /// Gets the application menu.
        /// </summary>
        /// <value> The application menu. </value>
        public AppMenu AppMenu
        {
            get { return Menu as AppMenu; }
        }

        /// <summary>
        /// Gets the application game GUI.
        /// </summary>
        /// <value> The application game GUI. </value>
        public AppGameGui AppGameGui
        {
            get { return Menu as AppGameGui; }
        }

        /// <summary>
        /// Gets the runner.
        /// </summary>
        /// <value> The runner. </value>
        public AppRunner Runner { get; private set; }

        /// <summary>
        /// Gets the profiles.
        /// </summary>
        /// <value> The profiles. </value>
        public ProfileManager Profiles { get; private set; }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize()
        {
            // Получаем основные компоненты.
            // Движок.
            Runner = Object.FindObjectOfType(typeof(AppRunner)) as AppRunner;
            Profiles = Object.FindObjectOfType(typeof(ProfileManager)) as ProfileManager;
            // Missing components are logged and nothing is initialized.
            if (Runner == null || Profiles == null)
            {
                Debug.LogError("Couldn't find required components (AppRunner or ProfileManager)!");
                return;
            }

            // Инициализируем профиль.
            Profiles.Initialize(Runner.GameVersion);

            // Загружаем последнее игровое состояние.
            if (Menu is AppMenu)
            {
                Runner.Car = Profiles.Player.LastGame.Car;
                Runner.GameMode = (AppRunner.GameModeType)Profiles.Player.LastGame.GameMode;
                Runner.Stage = (AppRunner.StageType)Profiles.Player.LastGame.Stage;
                Runner.Level = Profiles.Player.LastGame.Level;
            }

            if (Runner.GameMode != AppRunner.GameModeType.ValetParking)
            {
                Runner.UpdateCarInfo(Profiles.Player);
            }
        }
    }
}
