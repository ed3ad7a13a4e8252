namespace UserInterface
{
    using UnityEngine;

    /// <summary>
    /// <see cref="UserInterface.InformationHelper"/>
    /// <para/>
    /// Шаблон информации о игре
    /// </summary>
    public class InformationHelper : UserInterfaceHelper
    {
        #region Variables Public

        /// <summary>
        /// Номер версии
        /// </summary>
        public UILabel Version;

        #endregion

        /// <summary>
        /// Use this for initialization
        /// </summary>
        private void Start()
        {
            // Hidden until the menu calls Show.
            this.InterfaceObject.SetActive(false);
        }

        /// <summary>
        /// Инициализация пользовательского интерфейса
        /// </summary>
        protected override void Initialize()
        {
            // Shows the bundle version string as the runner reports it.
            this.Version.text = Managers.Runner.BundleVersion;
        }
    }
}
