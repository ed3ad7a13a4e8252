/*
 * Shows the owned car's fuel and condition as two fill bars, or, while an unlimited
 * fuel-and-repair period is active, a countdown label in their place.
 */
namespace UserInterface
{
    using System;
    using Base;
    using Management;
    using UnityEngine;

    [Serializable]
    public class ToolbarDamageGas
    {
        public GameObject Holder;

        public GameObject NormalHolder;
        public UISprite FuelBar;
        public UISprite DamageBar;

        public GameObject UnlimitedHolder;
        public UILabel UnlimitedTime;
        public UILabel UnlimitedLabel;

        public ToolbarDamageGasAnimation FuelAnim;
        public ToolbarDamageGasAnimation DamageAnim;

        [HideInInspector]
        public bool Hidden = false;

        /// <summary>
        /// Returns true only while the unlimited period is active, so the caller knows to run its
        /// per-second countdown; the bars are left untouched in that case.
        /// </summary>
        public bool Update()
        {
            if (UserInterfaceHelper.Managers.Profiles.Player.UnlockedFeatures.UnlimitedFuelRepairSeconds > 0)
            {
                NormalHolder.SetActive(false);
                UnlimitedHolder.SetActive(true);
                UnlimitedTime.text = BaseBehaviour.FormatTimeHoursMinutesSeconds(UserInterfaceHelper.Managers.Profiles.Player.UnlockedFeatures.UnlimitedFuelRepairSeconds);
                UnlimitedLabel.text = GameLocalization.Game.Labels.UnlimitedFR;
                return true;
            }

            if (AppRunner.CarInfo.Owned != null && !Hidden)
            {
                NormalHolder.SetActive(true);
                UnlimitedHolder.SetActive(false);
                // Both fills are fractions from 0 to 1, and condition is the remaining share, so
                // 30 damage against a maximum of 100 fills the bar to 0.7.
                float fuelFill = AppRunner.CarInfo.Owned.CurrentFuel * 1f / AppRunner.CarInfo.Owned.MaxFuel;
                float damageFill = (AppRunner.CarInfo.Owned.MaxDamage - AppRunner.CarInfo.Owned.CurrentDamage) * 1f / AppRunner.CarInfo.Owned.MaxDamage;
                FuelBar.fillAmount = fuelFill;
                DamageBar.fillAmount = damageFill;
                Holder.SetActive(true);
            }
            else
            {
                // The whole block hides when no car is owned or when Hidden is set.
                Holder.SetActive(false);
            }

            return false;
        }
    }
}
