/*
 * Tells the player that an owned car needs fuel, repair or both. When shown, it fills Description
 * by inserting the matching phrase into the ReminderMessage template and then runs the base show.
 */
using System.Collections;
using GameLocalization;
using UnityEngine;

namespace UserInterface {
public class GarageMechanicReminderWindow : UserInterfaceHelper
{
	#region Public Properties
	public UILabel Description;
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
            // Fuel below max together with damage above zero selects the combined
            // refuel-and-repair phrase; otherwise only the matching need is named. If neither
            // holds, the label keeps its previous text.
            if (Management.AppRunner.CarInfo.Owned.CurrentFuel < Management.AppRunner.CarInfo.Owned.MaxFuel &&
                Management.AppRunner.CarInfo.Owned.CurrentDamage > 0)
            {
                Description.text = string.Format(Garage.Mechanic.ReminderMessage, Garage.Mechanic.ItNeedsToBeRefRep);
            } 
            else if(Management.AppRunner.CarInfo.Owned.CurrentFuel < Management.AppRunner.CarInfo.Owned.MaxFuel )
            {
                Description.text = string.Format(Garage.Mechanic.ReminderMessage, Garage.Mechanic.ItNeedsToBeRefueled); 
            }
            else if (Management.AppRunner.CarInfo.Owned.CurrentDamage > 0)
            {
                Description.text = string.Format(Garage.Mechanic.ReminderMessage, Garage.Mechanic.ItNeedsToBeRepaired); 
            } 
        }
        yield return StartCoroutine(base.Show(visible));
    }

    #endregion
}
}
