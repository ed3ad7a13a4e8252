using System.Collections.Generic;

using Base;

using UnityEngine;

namespace Management
{
    /// <summary>
    /// Конфиг игры.
    /// </summary>
    [System.Serializable]
    public class AppConfig : BaseBehaviour
    {
        /// <summary>
        /// Настройки игры.
        /// </summary>
        public ConfigSettings Settings;

        /// <summary>
        /// Настройки этапов.
        /// </summary>
        public ConfigStage[] Stages;

        /// <summary>
        /// Настройки автомобилей.
        /// </summary>
        public ConfigCar[] Cars;

        /// <summary>
        /// Настройки тюнинга.
        /// </summary>
        public ConfigCustomization Customization;

        /// <summary>
        /// Настройки достижений.
        /// </summary>
        public List<ConfigAchievements> Achievements;

        /// <summary>
        /// Сложность на нормале до этого момента,
        /// сложность на ужасном после.
        /// </summary>
        public int DifficultyNormalSeconds;

        /// <summary>
        /// Сложность на кошмаре до этого момента,
        /// сложность на ужасном после.
        /// </summary>
        public int DifficultyHardStars;

        /// <summary>
        /// Сложность на кошмаре до этого момента,
        /// сложность на ужасном после.
        /// </summary>
        public int DifficultyHardExperience;
    }
}
