/*
 * Draws free-ride progress as five stars that fill in thirds, and hides the tooltip on reset.
 */
namespace UserInterface
{
    using System;
    using UnityEngine;

    [Serializable]
    public class ToolbarFreeRide
    {
        public GameObject Holder;
        public GameObject Tooltip;

        public UISprite Star1;
        public UISprite Star2;
        public UISprite Star3;
        public UISprite Star4;
        public UISprite Star5;

        public void Reset()
        {
            Star1.fillAmount = 0f;
            Star2.fillAmount = 0f;
            Star3.fillAmount = 0f;
            Star4.fillAmount = 0f;
            Star5.fillAmount = 0f;

            Tooltip.SetActive(false);
        }

        public void Refresh(int progress)
        {
            // Every three points fill one star and the remainder partly fills the next one. A
            // progress of 7 gives two full stars, a third of the third star and two empty stars. A
            // progress of 15 or more fills all five.
            int stars = progress / 3;
            float fill = progress % 3;

            Star1.fillAmount = stars >= 1 ? 1f : stars == 0 ? fill / 3f : 0f;
            Star2.fillAmount = stars >= 2 ? 1f : stars == 1 ? fill / 3f : 0f;
            Star3.fillAmount = stars >= 3 ? 1f : stars == 2 ? fill / 3f : 0f;
            Star4.fillAmount = stars >= 4 ? 1f : stars == 3 ? fill / 3f : 0f;
            Star5.fillAmount = stars >= 5 ? 1f : stars == 4 ? fill / 3f : 0f;
        }
    }
}
