using System.Linq;
using Management;
using UnityEngine;
using UserInterface;

namespace Host
{
    public static partial class Scenes
    {
        static partial void SetMainMenu(AppMenu menu)
        {
            var main = menu.MainMenu;
            Engine.FillReferences(main.NewsPanel.gameObject.AddComponent<UIDraggablePanel>());
            InPanel(main);
            Under(main.GoogleSignIn, main.GoogleSignInLabel);
            Under(main.PlusOne, main.PlusOneReward);
            Under(main.NewsHolder, main.NewsBackground, main.NewsScrollBackground, main.NewsPanel);
            Under(main.NewsPanel.gameObject, main.NewsLabel, main.NewsLabelCollider);
            Under(main.SmasherAdHolder, main.SmasherAd, main.SmasherAdBox);
            Under(main.Rate, new GameObject("RateLabel").AddComponent<UILabel>());
            main.Rate.GetComponentInChildren<UILabel>().text = "Rate";
            main.AchiNew.text = "New!";
            InPanel(menu.Quit);
        }

        static partial void SetSideWindows(AppMenu menu)
        {
            menu.Profile.InterfaceObject.AddComponent<UIPanel>();
            InPanel(menu.Profile);
            InPanel(menu.Information);
            InPanel(menu.Mechanic);
            InPanel(menu.StoreFreeOffers);
            var facebook = menu.Facebook;
            InPanel(facebook);
            Under(facebook.LoginButton, facebook.LoginReward);
            Under(facebook.LoggedInPanel, facebook.Avatar, facebook.Name, facebook.InviteButton.transform, facebook.InviteReward);

            // The job's icon sits on the main menu; a click on it, while it takes clicks, opens the job's window.
            var valet = menu.ValetParking;
            InPanel(valet);
            Under(menu.MainMenu.InterfaceObject, valet.Panel.transform);
            Under(valet.Panel, valet.TimerPanel.transform, valet.Icon);
            Under(valet.TimerPanel, valet.Timer);
            var icon = valet.Icon.gameObject;
            icon.name = "ValetParkingIcon";
            valet.IconSound = icon.AddComponent<UIPlaySound>();
            valet.IconMessage = Message(icon, valet.Panel.transform, "OnClick");
            var open = valet.Panel.AddComponent<Base.BottomButton>();
            open.Target = menu.MainMenu.gameObject;
            open.Scene = UserInterfaceHelper.SceneType.ValetParking;
        }

        /// <summary>A window's widgets sit in its panel.</summary>
        private static void InPanel(UserInterfaceHelper window)
        {
            Under(window.InterfaceObject, window.transform.Cast<Transform>().Where(c => c.gameObject != window.InterfaceObject).ToArray());
        }
    }
}
