/*
 * Confirms a car purchase. Refresh runs on each show. It adds a per-level fee for a missing level
 * requirement to the car's coin and star price, picks one of four outcomes from the player's
 * balances and level, and activates the matching message. OK then either sends the player to the
 * store or adds the car to the profile, charges the totals, reports the unlock and raises Bought.
 * Cancel, or a failed balance check on OK, raises Canceled, and the window hides itself in every
 * case.
 */
using System;
using System.Collections;
using Base;
using GameLocalization;
using Management;
using Plugins.Google.Analytics;
using Profiles;
using UnityEngine;

namespace UserInterface {
public class GarageUnlockWindow : UserInterfaceHelper
{
	#region Custom Enums
	private enum UnlockOptionType
	{
		Done,
		Unlock,
		LowLevel,
		LowLevelNoMoney,
		NoMoney
	} 
	#endregion
	
	#region Public Delegates
    /// <summary>
    /// Carries the stars, coins and experience of the purchase, in that order, as passed from
    /// BtnUnlockOk.
    /// </summary>
    public delegate void BoughtCarHandler(int stars,int coins,int xp);
	#endregion

    #region Public Events
    /// <summary>
    /// GarageHelper subscribes to this to refresh its bottom menu after a purchase.
    /// </summary>
    public event BoughtCarHandler Bought;
	/// <summary>
	/// Raised on cancel and when OK finds the player can no longer pay; GarageUnlockPanel shows
	/// itself again when it fires.
	/// </summary>
	public event Action Canceled;
	#endregion

	#region Public Properties

		
	public GameObject Message1;
	public GameObject Message2;
	public GameObject Message3;
	public GameObject Message4;
		
	public UILabel CarCoins;
	public UILabel CarStars;
    public UILabel SkipCoins;
    public UILabel SkipStars;
    public UILabel TotalCoins;
    public UILabel TotalStars;

	#endregion
	
	#region Private Properties

	/// <summary>
	/// The outcome from the latest Refresh, read by BtnUnlockOk, so Show(true) must run before OK
	/// is handled.
	/// </summary>
	private UnlockOptionType _unlockOption;
    /// <summary>
    /// Totals including any level-skip fee; these are the amounts checked, charged and passed to
    /// Bought.
    /// </summary>
    private int _coinsCost;
    private int _starsCost;
	
	#endregion
	
	#region MonoBehaviour

	void Start()
    {
		InterfaceObject.transform.localPosition = new Vector3(0.0f, 600.0f,0.0f);
        InterfaceObject.SetActive(false);
    }
	
	#endregion
	
	#region Public Methods
	public override IEnumerator Show(bool visible)
	{
		if (visible)
		{
			Refresh();
	    }
		yield return StartCoroutine(base.Show(visible));
	}
	#endregion
	
	#region Private Methods

    // refresh window
	private void Refresh()
	{
        var player = Managers.Profiles.Player;
        var sCar = Management.AppRunner.CarInfo.Settings;

        // calculate final cost in coins and stars
        var carCoins = sCar.Coins;
        var carStars = sCar.Stars;
        var skipCoins = 0;
        var skipStars = 0;

        CarCoins.text = string.Format("{0:#,##0}", carCoins);
        CarStars.text = string.Format("{0:#,##0}", carStars);

        if (sCar.RequiredLevel > player.PlayerLevel)
        {
            // The fee is charged per missing level. With required level 5, player level 3 and
            // SkipCoins 100, the fee is 2 × 100 = 200 coins, so a 1000-coin car totals 1200.
            skipCoins = (sCar.RequiredLevel - player.PlayerLevel) * Management.AppRunner.CarInfo.Settings.SkipCoins;
            skipStars = (sCar.RequiredLevel - player.PlayerLevel) * Management.AppRunner.CarInfo.Settings.SkipStars;
            SkipCoins.text = string.Format("{0:#,##0}", skipCoins);
            SkipStars.text = string.Format("{0:#,##0}", skipStars);
        }
        else
        {
            // With no level gap there is no skip fee: the labels show a dash and the skip amounts
            // stay zero.
            SkipCoins.text = "-";
            SkipStars.text = "-";
        }

        _coinsCost = carCoins + skipCoins;
        _starsCost = carStars + skipStars;

        TotalCoins.text = string.Format("{0:#,##0}", _coinsCost);
        TotalStars.text = string.Format("{0:#,##0}", _starsCost);

        // calculate action need
        if (_starsCost <= player.OwnedStars && _coinsCost <= player.OwnedCoins && sCar.RequiredLevel <= player.PlayerLevel)
        {
            // Both totals are affordable and the level is met. The later branches cover the rest:
            // affordable with a low level gives LowLevel, short on money with a low level gives
            // LowLevelNoMoney, and short on money with the level met falls to NoMoney.
            _unlockOption = UnlockOptionType.Unlock;
        }
        else if (_starsCost <= player.OwnedStars && _coinsCost <= player.OwnedCoins && sCar.RequiredLevel > player.PlayerLevel)
        {
            _unlockOption = UnlockOptionType.LowLevel;
        }
        else if ((_starsCost > player.OwnedStars || _coinsCost > player.OwnedCoins) && sCar.RequiredLevel > player.PlayerLevel)
        {
            _unlockOption = UnlockOptionType.LowLevelNoMoney;
        }
        else
        {
            _unlockOption = UnlockOptionType.NoMoney;
        }

        // show specific message
        Message1.gameObject.SetActive(_unlockOption==UnlockOptionType.Unlock);
        Message2.gameObject.SetActive(_unlockOption==UnlockOptionType.LowLevel);
        Message3.gameObject.SetActive(_unlockOption==UnlockOptionType.LowLevelNoMoney);
        Message4.gameObject.SetActive(_unlockOption==UnlockOptionType.NoMoney);
    }

    private void BtnUnlockOk(GameObject button)
    {
        // Either shortfall outcome sends the player to the store instead of buying.
        if (_unlockOption == UnlockOptionType.NoMoney || _unlockOption == UnlockOptionType.LowLevelNoMoney)
        {
			ShowScene(SceneType.Store);
        }
        else if (_unlockOption == UnlockOptionType.Unlock || _unlockOption == UnlockOptionType.LowLevel)
        {
            // Balances are checked again at click time; if they no longer cover the totals,
            // Canceled fires instead of a purchase.
            if (_starsCost <= Managers.Profiles.Player.OwnedStars &&
                _coinsCost <= Managers.Profiles.Player.OwnedCoins)
            {
                // The new entry takes its fuel and damage capacity from the prefab's level-0
                // calibration, and its default paint and rims are its only owned colour and rim
                // set. RotaDuga starts with every upgrade at 3 and other cars at 0. Car.Prefab and
                // Car.Parts must already be loaded, which GarageHelper.PrepareCar does before the
                // unlock panel appears.
                Managers.Profiles.Player.UnlockedCars.Add(new ProfilePlayerCar(CarType)    
                {
                    UpgradeAcceleration = CarType == (int) AppRunner.CarType.RotaDuga ? 3 : 0,
                    UpgradeBraking = CarType == (int) AppRunner.CarType.RotaDuga ? 3 : 0,
                    UpgradeDamage = CarType == (int) AppRunner.CarType.RotaDuga ? 3 : 0,
                    UpgradeFuel = CarType == (int) AppRunner.CarType.RotaDuga ? 3 : 0,
                    UpgradeSpeed = CarType == (int) AppRunner.CarType.RotaDuga ? 3 : 0,
                    UpgradeTurning = CarType == (int) AppRunner.CarType.RotaDuga ? 3 : 0,
                    CurrentFuel = Car.Prefab.Calibration.UpgradeLevel0.GasPoints,
                    MaxFuel = Car.Prefab.Calibration.UpgradeLevel0.GasPoints,
                    MaxDamage = Car.Prefab.Calibration.UpgradeLevel0.DamagePoints,
                    BodyColorNr = Car.Parts.Materials.DefaultBodyColorNr,
                    RimsSetNr = Car.Parts.Wheels.DefaultSet,
                    OwnedColors = Car.Parts.Materials.DefaultBodyColorNr.ToString(),
                    OwnedRims = Car.Parts.Wheels.DefaultSet.ToString()
                }); 
                // Marks the car as last used and the car tutorial as done, then charges the totals
                // and grants the car's experience through ActionSpend.
                Managers.Profiles.Player.LastGame.Car = CarType;
                Managers.Profiles.Player.TutorialCarDone = true;
                Managers.Profiles.ActionSpend(_starsCost, _coinsCost, Car.Settings.Experience);


                // send event to Google Analytics
                if (_unlockOption == UnlockOptionType.Unlock)
                {
                    // Purchases with the level met and with the level skipped send different event
                    // actions and achievement sets; the skipped case adds CarUnlockRestrictions.
                    GoogleAnalytics.SendEvent("unlock", "accept", ((AppRunner.CarType)CarType).ToString(), 1);
                    AppRunner.Achieve(AppRunner.AchievementsTypes.GameProgress, AppRunner.AchievementsTypes.CarUnlocks, AppRunner.AchievementsTypes.PlayerLevel);
                }
                else if (_unlockOption == UnlockOptionType.LowLevel)
                {
                    GoogleAnalytics.SendEvent("unlock", "accept_low", ((AppRunner.CarType)CarType).ToString(), 1);
                    AppRunner.Achieve(AppRunner.AchievementsTypes.GameProgress, AppRunner.AchievementsTypes.CarUnlocks, AppRunner.AchievementsTypes.CarUnlockRestrictions, AppRunner.AchievementsTypes.PlayerLevel);
                }

                // Car info is rebuilt from the profile so the car reads as owned before Bought
                // listeners refresh the menu.
                Managers.Runner.UpdateCarInfo(Managers.Profiles.Player);

                Management.AppRunner.Rate(Management.AppRunner.RatingSystemStarterType.UnlockCar);
		        if (Bought != null) Bought(_starsCost, _coinsCost, Car.Settings.Experience);

		        AppFacebooks.StoryUnlockCar(CarType);
            }
            else
            {
                if (Canceled != null) Canceled();
            }
        }
        // Hides the window after every OK outcome, including the store redirect.
        StartCoroutine(Show(false));
    }
    
	private void BtnUnlockCancel(GameObject button)
	{
		StartCoroutine(Show(false));
		if (Canceled != null) Canceled();
	}

    #endregion
}
}
