using Plugins.Google.Android;
using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// The "rate us" dialog, shown over the menu or the game by AppRunner.Rate and closed by its
    /// own buttons (the back key is ignored while it is up).
    /// </summary>
    public class RateHelper : UserInterfaceHelper
    {
        private void Start()
        {
            InterfaceObject.transform.localPosition = new Vector3(0, 600, 0);
            InterfaceObject.SetActive(false);
        }

        /// <summary>
        /// Opens the store page; the player is not asked again.
        /// </summary>
        private void BtnRateYes()
        {
            GoogleAndroid.Rate();
            Managers.Profiles.Player.RatingCompleted = true;
            Close();
        }

        /// <summary>
        /// The player does not like the game; not asked again.
        /// </summary>
        private void BtnRateNo()
        {
            Managers.Profiles.Player.RatingDidintLike = true;
            Close();
        }

        /// <summary>
        /// Asked again at a later trigger, until the attempts are used up.
        /// </summary>
        private void BtnRateLater()
        {
            Close();
        }

        private void Close()
        {
            Managers.Profiles.Save(true, false);
            StartCoroutine(Show(false));
        }
    }
}
