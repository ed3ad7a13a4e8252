using System.Collections;
using Profiles;
using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// The garage panel with the selected car's record: distance driven, stars and coins won with
    /// it, and its upgrades. A car not owned shows zeros.
    /// </summary>
    public class StatisticsHelper : UserInterfaceHelper
    {
        public UILabel Distance;
        public UILabel StarsWon;
        public UILabel CoinsWon;
        public UILabel Upgrades;

        private void Start()
        {
            InterfaceObject.transform.localPosition = new Vector3(0, 600, 0);
            InterfaceObject.SetActive(false);
        }

        public override IEnumerator Show(bool visible)
        {
            if (visible)
            {
                var car = Car.Owned ?? new ProfilePlayerCar();
                // Distance is in metres, shown in km as on the profile page.
                Distance.text = string.Format("{0:#,##0.00} KM", car.DistanceDriven / 1000f);
                StarsWon.text = car.StarsWon.ToString();
                CoinsWon.text = car.CoinsWon.ToString();
                Upgrades.text = string.Format("{0}/{1}", car.UpgradeLevel, ProfilePlayerCar.MaxCarUpgrades);
            }

            yield return StartCoroutine(base.Show(visible));
        }
    }
}
