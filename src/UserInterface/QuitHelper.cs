/*
 * Shows the quit confirmation dialog. Show puts the welcome-back star amount in its label, runs
 * the base transition, and then shows or hides a banner ad for non-premium players. One button
 * returns to another scene and the other starts quitting.
 */
using System;
using System.Collections;
using UnityEngine;

namespace UserInterface
{
    public class QuitHelper : UserInterfaceHelper
    {
        public UILabel StarLabel;

        private void Start()
        {
            InterfaceObject.transform.position = new Vector3(0, 600, 2);
            InterfaceObject.SetActive(false);
        }

        public override IEnumerator Show(Boolean visible)
        {
            if (visible)
            {
                StarLabel.text = Managers.Runner.Config.Settings.Economy.WelcomeBackStars.ToString();
            }
            
            yield return StartCoroutine(base.Show(visible));

            // The ad is changed only after the base Show coroutine finishes.
            if(!Profiles.ProfilePlayer.PremiumUser)
            {
                if (visible)
                {
                    Management.AppAdvertisement.ShowAd(Management.AppAdvertisement.AdType.Banner);
                }
                else
                {
                    Management.AppAdvertisement.HideAd(Management.AppAdvertisement.AdType.Banner);
                }
            }
		}

        private void BtnQuitNo()
        {
            // Declining the quit goes to Events once the tutorial is done, and to Quest before
            // that.
            ShowScene(Managers.Profiles.Player.TutorialDone ? SceneType.Events : SceneType.Quest);
        }

        private void BtnQuitYes()
        {
            StartCoroutine(Managers.AppMenu.QuitGame());
        }
    }
}
