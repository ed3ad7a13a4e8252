/*
 * Refuels and repairs the player's owned car from a panel that is redrawn on every show. A refuel
 * or repair button goes through Pay, which checks the need, then uses a free credit before
 * spending coins. Refuel or Repair then restores the car, and Serviced saves the profile, floats
 * the change on the toolbar and redraws the panel. A video button hides itself and requests an ad.
 * RefuelAfterAd and RepairAfterAd apply the same service with no payment. The toolbar is the game
 * scene's when one exists, otherwise the menu's.
 */
using System.Collections;
using Management;
using Profiles;
using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// The mechanic: refuels and repairs the selected car, with a free credit (level-up gifts),
    /// for coins, or for free after a rewarded video. Used in the garage and in the game.
    /// </summary>
    public class MechanicHelper : UserInterfaceHelper
    {
        public UISprite FuelBar;
        public UISprite DamageBar;

        public UIImageButton RefuelButton;
        public UILabel RefuelPrice;
        public GameObject RefuelVideo;

        public UIImageButton RepairButton;
        public UILabel RepairPrice;
        public GameObject RepairVideo;

        /// <summary>
        /// Coins for a full tank and for a full repair.
        /// </summary>
        public int RefuelCoins = 50;
        public int RepairCoins = 100;

        private static ProfilePlayerCar OwnedCar
        {
            get { return AppRunner.CarInfo.Owned; }
        }

        /// <summary>
        /// False without an owned car, which leaves the button disabled and makes Pay refuse.
        /// </summary>
        private static bool NeedsFuel
        {
            get { return OwnedCar != null && OwnedCar.CurrentFuel < OwnedCar.MaxFuel; }
        }

        private static bool NeedsRepair
        {
            get { return OwnedCar != null && OwnedCar.CurrentDamage > 0; }
        }

        private static ToolbarHelper Toolbar
        {
            // AppGameGui is consulted first; when it is null, the menu's toolbar is used.
            get { return Managers.AppGameGui != null ? Managers.AppGameGui.Toolbar : Managers.AppMenu.Toolbar; }
        }

        private void Start()
        {
            InterfaceObject.transform.localPosition = new Vector3(0, 600, 0);
            InterfaceObject.SetActive(false);
        }

        public override IEnumerator Show(bool visible)
        {
            if (visible)
            {
                Refresh();
            }

            yield return StartCoroutine(base.Show(visible));
        }

        /// <summary>
        /// The reward of a refuel video: a free full tank.
        /// </summary>
        public void RefuelAfterAd()
        {
            Refuel();
        }

        /// <summary>
        /// The reward of a repair video: a free full repair.
        /// </summary>
        public void RepairAfterAd()
        {
            Repair();
        }

        private void Refresh()
        {
            var car = OwnedCar;
            if (car != null)
            {
                // The fuel bar shows the share of the tank that is full, and the damage bar the
                // share of health left; for example, damage 25 of 100 gives 0.75. The * 1f forces
                // float division, and a maximum of 0 gives an empty bar.
                FuelBar.fillAmount = car.MaxFuel > 0 ? car.CurrentFuel * 1f / car.MaxFuel : 0f;
                DamageBar.fillAmount = car.MaxDamage > 0 ? (car.MaxDamage - car.CurrentDamage) * 1f / car.MaxDamage : 0f;
            }

            var features = Managers.Profiles.Player.UnlockedFeatures;
            RefuelButton.isEnabled = NeedsFuel;
            RefuelPrice.text = PriceText(features.FreeRefuels, RefuelCoins);
            // The video offer depends only on need and ad availability, so it appears beside the
            // price even when credits or coins could pay.
            RefuelVideo.SetActive(NeedsFuel && AppAdvertisement.IsAvailable(AppAdvertisement.AdType.Video, AppAdvertisement.VideoType.Refuel));

            RepairButton.isEnabled = NeedsRepair;
            RepairPrice.text = PriceText(features.FreeRepairs, RepairCoins);
            RepairVideo.SetActive(NeedsRepair && AppAdvertisement.IsAvailable(AppAdvertisement.AdType.Video, AppAdvertisement.VideoType.Repair));
        }

        private static string PriceText(int freeCredits, int coins)
        {
            // For example, 3 free credits show "x3"; with none, the coin price is shown with digit
            // grouping after the coin marker.
            return freeCredits > 0 ? "x" + freeCredits : string.Format("[@] {0:#,##0}", coins);
        }

        private void BtnRefuel()
        {
            // The credit field is passed by ref, so Pay's decrement lands directly in the player's
            // unlocked features.
            if (Pay(NeedsFuel, ref Managers.Profiles.Player.UnlockedFeatures.FreeRefuels, RefuelCoins))
            {
                Refuel();
            }
        }

        private void BtnRepair()
        {
            if (Pay(NeedsRepair, ref Managers.Profiles.Player.UnlockedFeatures.FreeRepairs, RepairCoins))
            {
                Repair();
            }
        }

        private void BtnRefuelVideo()
        {
            // Hidden at once so it cannot be tapped again while the ad is requested; the next
            // Refresh decides whether it returns.
            RefuelVideo.SetActive(false);
            AppAdvertisement.ShowAd(AppAdvertisement.AdType.Video, AppAdvertisement.VideoType.Refuel);
        }

        private void BtnRepairVideo()
        {
            RepairVideo.SetActive(false);
            AppAdvertisement.ShowAd(AppAdvertisement.AdType.Video, AppAdvertisement.VideoType.Repair);
        }

        private void BtnBack()
        {
            Managers.Menu.BackClick();
        }

        /// <summary>
        /// Uses a free credit or spends the coins (opening the coin store when they are not enough);
        /// false when not needed or not paid.
        /// </summary>
        private bool Pay(bool needed, ref int freeCredits, int coins)
        {
            // Checks run in order: need, then free credit, then coins. For example, with 1 credit
            // and 0 coins, the credit pays and no coins are touched.
            if (!needed)
            {
                NGUITools.PlaySound(SoundError);
                return false;
            }

            if (freeCredits > 0)
            {
                freeCredits--;
                return true;
            }

            // Not enough coins: nothing is spent and the coin store opens instead.
            if (coins > Managers.Profiles.Player.OwnedCoins)
            {
                NGUITools.PlaySound(SoundError);
                ShowStore(SceneType.StoreCoins);
                return false;
            }

            Managers.Profiles.ActionSpend(0, coins, 0);
            return true;
        }

        private void Refuel()
        {
            var car = OwnedCar;
            // Measured before filling; for example, max 60 and current 20 floats +40 on the
            // toolbar.
            var added = car.MaxFuel - car.CurrentFuel;
            car.CurrentFuel = car.MaxFuel;
            Serviced(ToolbarHelper.ToolbarFloatType.Fuel, added);
            Toolbar.StartCoroutine(Toolbar.AnimateFuel());
        }

        private void Repair()
        {
            var car = OwnedCar;
            // Passed negated, so removing 30 damage floats -30.
            var removed = car.CurrentDamage;
            car.CurrentDamage = 0;
            Serviced(ToolbarHelper.ToolbarFloatType.Damage, -removed);
            Toolbar.StartCoroutine(Toolbar.AnimateDamage());
        }

        private void Serviced(ToolbarHelper.ToolbarFloatType floatType, int change)
        {
            // The profile is saved before the toolbar and panel are redrawn from it; Refresh then
            // disables a button whose service is no longer needed.
            Managers.Profiles.Save(true, false);
            Toolbar.AnimateToolbarFloatText(floatType, change);
            Toolbar.UpdateToolbar();
            Refresh();
        }
    }
}
