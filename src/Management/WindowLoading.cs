using System;

using UnityEngine;

namespace Management
{
    /// <summary>
    /// Окно загрузки.
    /// </summary>
    [Serializable]
    public class WindowLoading
    {
        /// <summary>
        /// Панель окна.
        /// </summary>
        public GameObject Panel;

        /// <summary>
        /// Фон окна.
        /// </summary>
        public UISprite Background;

        /// <summary>
        /// Свечение вокруг фона.
        /// </summary>
        public UISprite BackgroundGlow;

        /// <summary>
        /// Текст сообщения.
        /// </summary>
        public UILabel Label;

        /// <summary>
        /// Смещение свечения относительно фона.
        /// </summary>
        public Vector3 GlowOffset;

        /// <summary>
        /// Обновляет текст и подгоняет размеры фона.
        /// </summary>
        /// <param name="message"> Сообщение. </param>
        public void Update(string message)
        {
            Label.text = message;
            // The padding is fixed: background is label plus 60x40, and the glow is background
            // plus 30x30. For example, a 200x30 label gives 260x70 and 290x100.
            Background.width = Label.width + 60;
            Background.height = Label.height + 40;
            BackgroundGlow.width = Background.width + 30;
            BackgroundGlow.height = Background.height + 30;
            // The glow follows the background position, so set the background's position first.
            BackgroundGlow.transform.localPosition = Background.transform.localPosition + GlowOffset;
        }

        /// <summary>
        /// Показывает окно с сообщением.
        /// </summary>
        /// <param name="message"> Сообщение. </param>
        public void Show(string message)
        {
            Update(message);
            Panel.SetActive(true);
        }

        /// <summary>
        /// Скрывает окно.
        /// </summary>
        public void Hide()
        {
            Panel.SetActive(false);
        }
    }
}
