/*
 * Shows what the selected car costs to unlock and opens the unlock window from its button. Its
 * labels are refreshed from the car's settings each time it is shown. Cancelling the window shows
 * this panel again through the Canceled event.
 */
using System.Collections;
using GameLocalization;
using Management;
using Profiles;
using UnityEngine;

namespace UserInterface {
public class GarageUnlockPanel : UserInterfaceHelper
{
	#region Public Properties
	public GarageUnlockWindow UnlockWindow;
	
	public GameObject Tooltip;
	public UILabel LevelRequired;
	public UILabel StarsCost;
	public UILabel CoinsCost;
	#endregion

	#region MonoBehaviour

	void Start()
	{
		InterfaceObject.transform.localPosition = new Vector3(190.0f, 20.0f,0.0f);
        InterfaceObject.SetActive(false);
		Tooltip.SetActive(false);
	}

	protected override void Initialize()
	{
		// Subscribed once at initialization, so each cancel in the unlock window brings this panel
		// back.
		UnlockWindow.Canceled +=
			() => StartCoroutine(Show(true));
	}
	
	#endregion
	
	#region Public Methods
	public override IEnumerator Show(bool visible)
	{
		if(visible)
		{
        	Refresh();
		}
		else
		{
			StartCoroutine(HideTooltip(Tooltip));
		}
		yield return StartCoroutine(base.Show(visible));

		// The hint tooltip appears only for a player who has no unlocked cars yet and is viewing a
		// car they don't own.
		if (visible && Car.Owned == null && Managers.Profiles.Player.UnlockedCars.Count == 0)
		{
			StartCoroutine(ShowTooltip(Tooltip, TooltipShortDelay));
		}
	}

    public void Refresh()
    {
        LevelRequired.text = AppRunner.CarInfo.Settings.RequiredLevel.ToString();
        // The format groups thousands, so 12500 appears as 12,500 where the separator is a comma.
        CoinsCost.text = string.Format("{0:#,##0}", AppRunner.CarInfo.Settings.Coins);
        StarsCost.text = string.Format("{0:#,##0}", AppRunner.CarInfo.Settings.Stars);
    }

    #endregion
	
    #region Private Methods

    private void BtnUnlockClick(GameObject button)
    {
		StartCoroutine(Show(false));
		StartCoroutine(UnlockWindow.Show(true));
    }

    #endregion
}
}
