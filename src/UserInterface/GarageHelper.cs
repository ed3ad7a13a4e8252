/*
 * Runs the garage screen. Showing it first loads the selected car's scene additively and parents
 * the car under the garage model. It then dresses the car with the profile's or default paint,
 * rims and licence plate, and opens the statistics, the unlock panel or the select-car tooltip.
 * Hiding it closes the mechanic reminder, the unlock window, the unlock panel and the statistics.
 * A purchase in the unlock window replays the show tween and refreshes the bottom menu. Car.Prefab
 * and Car.Parts stay set between visits, and the model is replaced only when the selected car type
 * changes.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Base;
using Cars;
using GameLocalization;
using Profiles;
using UnityEngine;
using Application = UnityEngine.Application;
using Random = UnityEngine.Random;

namespace UserInterface {
#region Custom Structures
[System.Serializable]
public class GarageBottomMenu
{
    public GameObject TooltipSelectCar;
    public Base.BottomButton BtnCars;
	public Base.BottomButton BtnUpgrades;
	public Base.BottomButton BtnCustomization;
	public Base.BottomButton BtnMechanic;
	public Base.BottomButton BtnDrive;

    // refresh bottom menu    
    public void RefreshBottomMenu()
    {
        // A car counts as owned when the current car info has an Owned profile entry; every button
        // but the car list depends on it.
        var isOwned = Management.AppRunner.CarInfo.Owned != null;
        // Upgrades stay disabled for RotaDuga even when it is owned; the unlock window gives that
        // car every upgrade at level 3 at purchase.
        BtnUpgrades.IsEnabled = isOwned && Management.AppRunner.CarInfo.Type != (int)Management.AppRunner.CarType.RotaDuga;
        BtnCustomization.IsEnabled = isOwned;
        BtnMechanic.IsEnabled = isOwned;
        BtnDrive.IsEnabled = isOwned;
    }
}

[System.Serializable]
public class CarSpecialOffer
{
    /// <summary>
    /// Compared with Localization.instance.currentLanguage in Show; only an offer whose code
    /// matches has its Image activated.
    /// </summary>
    public string LanguageCode;
    public GameObject Image;
}
#endregion

public class GarageHelper : UserInterfaceHelper
{
	#region Public Properties

	public GameObject GarageModel;
	public Dragging.DragDetector CameraDragDetector;
	
	public GarageBottomMenu Menu;
	public StatisticsHelper Statistics;
	public GarageUnlockPanel UnlockCarPanel;
	
	public Cubemap GarageCubemap;
	public GarageMechanicReminderWindow GarageMechanicReminder;
	
    public GameObject CarSpecialOffers;
    public List<CarSpecialOffer> SpecialOffersLang;
	#endregion

	#region Private Properties

	/// <summary>
	/// Graphics quality last applied to the loaded car, so PrepareCar calls SetQuality again only
	/// when the option has changed since then.
	/// </summary>
	private bool _carQuality;
	private AsyncOperation _tmpLoad;
	private WWW _tmpPlatesWww;
	#endregion

	#region MonoBehaviour
	void Awake()
	{
		InterfaceObject.SetActive(true);
	}

	void Start()
	{
		// Start repositions and hides the interface that Awake activated; Show brings it back
		// through the base class.
		InterfaceObject.transform.localPosition = new Vector3(0.0f, -150.0f,0.0f);
		InterfaceObject.SetActive(false);
		CameraDragDetector.enabled = false;
		Menu.TooltipSelectCar.SetActive(false);
		GarageModel.SetActive(false);
	}
	#endregion
	
	#region Public Methods
	/// <summary>
	/// Drag is disabled and the tooltip hidden before anything else. The car is fully prepared
	/// before the base show animation starts, and the follow-up panels open only after that
	/// animation finishes.
	/// </summary>
	public override IEnumerator Show(bool visible)
	{
        CameraDragDetector.enabled = false;
		Menu.TooltipSelectCar.SetActive(false);
		if (visible)
		{
            foreach (var offer in SpecialOffersLang)
            {
                offer.Image.SetActive(offer.LanguageCode == Localization.instance.currentLanguage);
            }

		    ShowLoadingWindow(Game.Labels.LoadingCar);
            yield return StartCoroutine(PrepareCar());
            Menu.RefreshBottomMenu();
            HideLoadingWindow();
        }
        else
        {
            // Sub-panels are hidden in parallel without waiting, so the base hide runs alongside
            // them.
            StartCoroutine(GarageMechanicReminder.Show(false));
		    StartCoroutine(UnlockCarPanel.UnlockWindow.Show(false));
            StartCoroutine(UnlockCarPanel.Show(false));
		    StartCoroutine(Statistics.Show(false));
        }
		yield return StartCoroutine(base.Show(visible));


		if (visible)
		{
		    if (IsCarTypeSelected)
		    {
		        StartCoroutine(Statistics.Show(true));
		    }

		    // The unlock panel appears only for a selected car that is not owned; with no type
		    // selected, the select-car tooltip is shown instead.
		    if (Car.Owned == null && IsCarTypeSelected) StartCoroutine(UnlockCarPanel.Show(true));
		    if (!IsCarTypeSelected) StartCoroutine(ShowTooltip(Menu.TooltipSelectCar, TooltipShortDelay));
			CameraDragDetector.enabled = true;
		}
	}

	#endregion

	#region Private Methods

	protected override void Initialize()
	{
	    // Each purchase in the unlock window replays the garage tween and refreshes the bottom
	    // menu, which enables the buttons for the newly owned car.
	    UnlockCarPanel.UnlockWindow.Bought +=
	        (stars, coins, xp) => StartCoroutine(CarBoughtRefresh());
        
        // The special offers block is shown only when the runner holds at least one car offer.
        CarSpecialOffers.SetActive(Managers.Runner.CarsSpecialOffers.Count > 0);
    }

    IEnumerator PrepareCar()
	{
        // Car info is refreshed from the player profile first, so Owned and CarType reflect the
        // current selection.
        Managers.Runner.UpdateCarInfo(Managers.Profiles.Player);
	    // A loaded model of another car type is destroyed. The one-frame yield lets Destroy take
	    // effect before the FindObjectOfType calls below run.
	    if (Car.Prefab != null && CarType != Car.Prefab.CarType)
	    {
	        Destroy(Car.Prefab.gameObject);
	        yield return null;
	        Car.Prefab = null;
	        Car.Parts = null;
	    }

		if (IsCarTypeSelected && Car.Prefab == null)
		{
			// The car model comes from its own scene, loaded additively so the garage stays in
			// place; the loop checks isDone once per frame.
			_tmpLoad = Application.LoadLevelAdditiveAsync(Car.Config.SceneName);
			while (!_tmpLoad.isDone)
			{
				yield return null;
			}

		    Car.Parts = FindObjectOfType(typeof (CarParts)) as CarParts;
			Car.Prefab = FindObjectOfType(typeof (CarPrefab)) as CarPrefab;

            Car.Prefab.transform.parent = GarageModel.transform;
            Car.Prefab.gameObject.transform.localPosition = Vector3.zero;


            if (Car.Owned != null)
            {
                // Owned cars use the saved paint index and rim set. The rim material is the first
                // RimMaterials entry whose RimColor equals the set's, and First throws if no entry
                // matches.
                Car.Parts.Materials.SetBodyColor(Managers.Runner.Config.Customization.RepaintColors[Car.Owned.BodyColorNr]);
                var mat = Managers.Runner.Config.Customization.RimMaterials.First(m => m.RimColor == Managers.Runner.Config.Customization.Rims[Car.Owned.RimsSetNr].RimColor);
                Car.Parts.Wheels.SetWheelSet(Managers.Runner.Config.Customization.Rims[Car.Owned.RimsSetNr], mat.RimMaterial);
                // Viewing an owned car records it as the last used car and saves the profile.
                Managers.Profiles.Player.LastGame.Car = Car.Type; 
                Managers.Profiles.Save(true, false);
            }
            else
            {
                // Cars not yet owned show the prefab's default paint and wheel set.
                Car.Parts.Materials.SetBodyColor(Managers.Runner.Config.Customization.RepaintColors[Car.Parts.Materials.DefaultBodyColorNr]);
                var mat = Managers.Runner.Config.Customization.RimMaterials.First(m => m.RimColor == Managers.Runner.Config.Customization.Rims[Car.Parts.Wheels.DefaultSet].RimColor);
                Car.Parts.Wheels.SetWheelSet(Managers.Runner.Config.Customization.Rims[Car.Parts.Wheels.DefaultSet], mat.RimMaterial);
            }

            _carQuality = Managers.Profiles.Options.Graphics.HighQuality;
		    Car.Parts.SetCubemap(GarageCubemap);
            Car.Parts.SetQuality(Managers.Profiles.Options.Graphics.HighQuality);
            
            if (Managers.Profiles.Options.Customization.CustomLicensePlate && File.Exists(GameVariables.ProfileFolder + "plates.png"))
            {
                _tmpPlatesWww = new WWW("file://" + GameVariables.ProfileFolder + "plates.png");
                yield return _tmpPlatesWww;
                Car.Parts.SetLicensePlate(_tmpPlatesWww.texture);
            }
            else
            {
                Car.Parts.SetLicensePlate(Managers.Runner.Config.Customization.DefaultLicensePlate);
            }
		}
        Managers.AppMenu.Toolbar.UpdateToolbar();
        // Covers the case where no reload happened: if HighQuality changed since the car was last
        // set up, for example from false to true, the quality is applied again.
        if (Car.Parts != null && _carQuality != Managers.Profiles.Options.Graphics.HighQuality)
        {
            _carQuality = Managers.Profiles.Options.Graphics.HighQuality;
            Car.Parts.SetQuality(Managers.Profiles.Options.Graphics.HighQuality);
        }
        // Releases assets that are no longer referenced, including those of a destroyed previous
        // car.
        Resources.UnloadUnusedAssets();
        yield return null;
	}

    private IEnumerator CarBoughtRefresh()
    {
        ShowTween.Play(false);
        // Waits for the reverse tween plus 0.3 s before refreshing and playing forward; with a 0.5
        // s tween the menu updates after 0.8 s.
        yield return new WaitForSeconds(ShowTween.duration+0.3f);
        
        Menu.RefreshBottomMenu();

        ShowTween.Play(true);
    }

    private void BottomButtonClick(SceneType scene)
	{
		// Clicks are ignored while a scene switch is in progress.
		if (Managers.Menu.SwitchingScenes) return;
        if (scene == SceneType.GameModePicker)
        {
            // Going to the game-mode picker with fuel below max or any damage opens the mechanic
            // reminder instead. For example, fuel at 80 of 100 with zero damage still opens it.
            if (Management.AppRunner.CarInfo.Owned.CurrentFuel < Management.AppRunner.CarInfo.Owned.MaxFuel ||
                Management.AppRunner.CarInfo.Owned.CurrentDamage > 0)
            {
                StartCoroutine(GarageMechanicReminder.Show(true));
            }
            else
            {
                ShowScene(SceneType.GameModePicker);
            }
        }
        else
        {
            ShowScene(scene);
        }
	}

    private void BtnRefuelRepairOk()
    {
        // Confirming the reminder goes to the mechanic.
        ShowScene(SceneType.CarMechanic);
    }

    private void BtnRefuelRepairCancel()
    {
        // Cancelling the reminder skips refuelling and repair and continues to mode selection.
        ShowScene(SceneType.GameModePicker); 
    }

	#endregion
}
}
