/*
 * Lays out the main menu and its side windows. Widgets go into panels and holders, buttons get
 * UIButtonMessage components aimed at their windows, and a BottomButton is made for each window
 * the main menu opens. The valet parking icon spans two windows: its panel moves onto the main
 * menu, the icon sends OnClick to that panel, and a BottomButton on the panel opens the job's
 * scene. As a result, Program.Clickable passes that button only while the icon takes clicks.
 * InPanel is the helper every setter uses to move a window's direct children into its panel.
 */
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
            Messages(main, (main.Rate, "BtnRate"), (main.PlusOne, "BtnPlusOne"), (main.GoogleSignIn, "BtnGoogleSignIn"), (main.SmasherAd.gameObject, "BtnSmasherAd"));
            // The bottom menu: a button for each window the main menu opens.
            foreach (var scene in new[] { UserInterfaceHelper.SceneType.Garage, UserInterfaceHelper.SceneType.GameModePicker, UserInterfaceHelper.SceneType.GameTutorial,
                         UserInterfaceHelper.SceneType.Settings, UserInterfaceHelper.SceneType.Profile, UserInterfaceHelper.SceneType.Facebook,
                         UserInterfaceHelper.SceneType.Information, UserInterfaceHelper.SceneType.StoreFreeOffers })
            {
                // These buttons are created after InPanel(main), straight inside the panel. Each
                // is named Btn plus its scene, so BtnGarage is the button that a BottomButtonClick
                // Garage tap on the main menu finds.
                var button = Widget<Base.BottomButton>(main.InterfaceObject, "Btn" + scene);
                button.Target = main.gameObject;
                button.Scene = scene;
            }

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
            Messages(facebook, (facebook.LoginButton, "BtnFacebook"), (facebook.InviteButton, "BtnFacebookInvite"));
            Messages(menu.Profile, (menu.Profile.GoogleLeaderboards.gameObject, "BtnGoogleLeaderboards"));

            // The job's icon sits on the main menu; a click on it, while it takes clicks, opens the job's window.
            var valet = menu.ValetParking;
            InPanel(valet);
            // The icon's panel moves out of the valet window onto the main menu's panel, so it
            // appears with the main menu.
            Under(menu.MainMenu.InterfaceObject, valet.Panel.transform);
            Under(valet.Panel, valet.TimerPanel.transform, valet.Icon);
            Under(valet.TimerPanel, valet.Timer);
            var icon = valet.Icon.gameObject;
            icon.name = "ValetParkingIcon";
            valet.IconSound = icon.AddComponent<UIPlaySound>();
            // Because the icon sends OnClick to the panel, the panel's BottomButton has a feeder.
            // Program.Clickable therefore passes that button only when the icon itself is
            // clickable.
            valet.IconMessage = Message(icon, valet.Panel.transform, "OnClick");
            var open = valet.Panel.AddComponent<Base.BottomButton>();
            open.Target = menu.MainMenu.gameObject;
            open.Scene = UserInterfaceHelper.SceneType.ValetParking;
        }

        /// <summary>The mechanic's buttons (greyed out with nothing to do) and videos (shown when one is loaded).</summary>
        static partial void SetMechanic(MechanicHelper mechanic)
        {
            // Program.Clickable checks the UIImageButton's isEnabled, so a greyed-out refuel or
            // repair button refuses the tap.
            Messages(mechanic, (mechanic.RefuelButton.gameObject, "BtnRefuel"), (mechanic.RepairButton.gameObject, "BtnRepair"),
                (mechanic.RefuelVideo, "BtnRefuelVideo"), (mechanic.RepairVideo, "BtnRepairVideo"));
        }

        /// <summary>The free offers, each shown when an ad is loaded.</summary>
        static partial void SetFreeOffers(StoreFreeOffersHelper offers)
        {
            Messages(offers, (offers.OfferWall, "BtnOfferWall"), (offers.Video, "BtnWatchVideo"));
        }

        /// <summary>A window's widgets sit in its panel.</summary>
        private static void InPanel(UserInterfaceHelper window)
        {
            // ToArray takes a snapshot of the children before reparenting, since moving them while
            // walking the child list would change it. The panel object is left out because it
            // cannot become its own child.
            Under(window.InterfaceObject, window.transform.Cast<Transform>().Where(c => c.gameObject != window.InterfaceObject).ToArray());
        }
    }
}
