/*
 * Lays out the finish window and the ad zones. Each of the window's widgets moves under the object
 * it belongs in, its buttons get UIButtonMessage components aimed at the window, and named sprites
 * and clips are filled in. Under does the reparenting in argument order. Message and Messages
 * attach the button messages that Program.Tap and Program.Clickable later look up by target and
 * handler, and Stars builds a row of star sprites. SetAds writes each store's zones and records
 * the same id-to-currency pairs in AdColony.ZoneCurrencies.
 */
using System.Linq;
using Management;
using Management.Advertisement;
using UnityEngine;
using UserInterface;

namespace Host
{
    public static partial class Scenes
    {
        static partial void SetFinish(GameGuiFinishHelper finish)
        {
            finish.SuccessBar.gameObject.AddComponent<UISprite>();

            // The window's widgets sit in its panel (the no-money dialog and the record popup beside it), each row in its parent.
            var panel = finish.InterfaceObject.transform;
            // ToList copies the children first, because reparenting them while walking the
            // transform's own child list would change that list mid-loop. The panel object is
            // skipped, since it cannot become its own child.
            foreach (var child in finish.transform.Cast<Transform>().ToList())
            {
                if (child.gameObject != finish.InterfaceObject && child != finish.NoMoneyWindow.transform && child.gameObject != finish.WorldRecord)
                    child.SetParent(panel, false);
            }

            Under(finish.CarBonusHolder, finish.CarBonus);
            // The popup's OK button is a new object. It goes under the popup after the label and
            // is wired to BtnWorldRecordOk below.
            var recordOk = new GameObject("WorldRecordOk");
            Under(finish.WorldRecord, finish.WorldRecordLabel, recordOk.transform);
            Under(finish.WatchVideo, finish.WatchVideoReward);
            Under(finish.GoogleLeaderboardsPanel, finish.GoogleTotalPoints, finish.GoogleLevelPoints);
            Under(finish.Times.Parent, finish.Times.Time, finish.Times.WorldRecord);
            var successPanels = finish.SuccessPanels;
            // Each of the nine rows moves under the success panels' parent, and then its title and
            // amount move under the row.
            foreach (var row in new[] { successPanels.RewardWorldsBest, successPanels.RewardTotal, successPanels.RewardLevel, successPanels.RewardExtras, successPanels.ExpTotal, successPanels.ExpLevel, successPanels.ExpBestTime, successPanels.ExpFirstTry, successPanels.ExpExtras })
            {
                Under(successPanels.Parent, row.Parent.transform);
                Under(row.Parent, row.Title, row.Amount);
            }

            finish.FailureFlashback.Video = AppAdvertisement.VideoType.Flashback;
            finish.FailureSkipLevel.Video = AppAdvertisement.VideoType.SkipLevel;
            foreach (var tile in new[] { finish.FailureFlashback, finish.FailureSkipLevel })
            {
                // Each failure tile holds its button, price holder and video icon in that order,
                // with the price inside the price holder.
                Under(tile.Parent, tile.Button, tile.PriceHolder.transform, tile.VideoIcon.transform);
                Under(tile.PriceHolder, tile.Price);
            }

            // The popup's, the tiles' and the window's buttons send their messages to the window, as NGUI's UIButtonMessage does.
            var buttons = finish.Buttons;
            // Program.Tap finds these by target and handler and refuses a tap when none of the
            // matching buttons is Clickable, for example BtnNext while the Next button is inactive
            // or greyed out.
            Messages(finish, (recordOk, "BtnWorldRecordOk"), (finish.FailureFlashback.Button.gameObject, "BtnFlashback"),
                (finish.FailureSkipLevel.Button.gameObject, "BtnSkipLevel"), (buttons.Next, "BtnNext"), (buttons.Retry, "BtnRetry"), (buttons.StartAgain, "BtnStartAgain"),
                (buttons.Finish, "BtnFinish"), (buttons.CarUpgrade, "BtnCarUpgrade"), (finish.WatchVideo, "BtnWatchVideo"), (finish.GoogleLeaderboardsPanel, "BtnGoogleLeaderboards"));

            Stars(finish.LevelProgressTa, 3);
            Stars(finish.LevelProgressFr, 5);
            Stars(finish.LevelProgressLia, 1);
            finish.StarsSoundClip = new AudioClip { name = "star" };
            finish.SuccessSoundClip = new AudioClip { name = "success" };
            finish.WorldRecordSoundClip = new AudioClip { name = "record" };
        }

        /// <summary>
        /// AdColony's currency per zone is written both into each store's zones and into the shared
        /// ZoneCurrencies table.
        /// </summary>
        static partial void SetAds(AppAdvertisement ads)
        {
            // The AdColony dashboard's currency per zone, and the same names on the wrapper's zones.
            var adColony = ads.Wrappers.OfType<AdColonyWrapper>().First();
            // First throws when the wrappers hold no AdColonyWrapper. The three stores get the
            // same zones, so the same three id-to-currency pairs are written three times with
            // equal values.
            foreach (var store in new[] { adColony.GooglePlay, adColony.Amazon, adColony.AppStore })
            {
                store.AdColonyId = "app";
                Zone(store.ZoneRefuel, "refuel", "Fuel");
                Zone(store.ZoneRepair, "repair", "Repairs");
                Zone(store.ZoneFreeOffers, "offers", "Stars");
            }
        }

        /// <summary>
        /// The zone and the shared ZoneCurrencies table are kept in step: the id keys the table,
        /// and the currency name is stored in both places.
        /// </summary>
        private static void Zone(AdColonyZone zone, string id, string currency)
        {
            zone.Id = id;
            zone.CurrencyName = currency;
            AdColony.ZoneCurrencies[id] = currency;
        }

        /// <summary>
        /// Builds count sprites named from Star0 up, so a count of 3 gives Star0, Star1 and Star2,
        /// and puts them under the row's parent in that order.
        /// </summary>
        private static void Stars(GameGuiLevelProgress progress, int count)
        {
            progress.StarOn = "star_on";
            progress.StarOff = "star_off";
            progress.Stars = Enumerable.Range(0, count).Select(i => new GameObject("Star" + i).AddComponent<UISprite>()).ToArray();
            Under(progress.Parent, progress.Stars);
        }

        /// <summary>
        /// SetParent with worldPositionStays false keeps each child's local position, rotation and
        /// scale. Each child is appended as the parent's last child, so sibling order follows the
        /// argument order.
        /// </summary>
        private static void Under(GameObject parent, params Component[] children)
        {
            foreach (var child in children)
                child.transform.SetParent(parent.transform, false);
        }

        /// <summary>A button that sends functionName to target, as NGUI's UIButtonMessage does.</summary>
        private static UIButtonMessage Message(GameObject button, Component target, string functionName)
        {
            // Program.Messages matches on both target and functionName, so both must be set for
            // Tap and Clickable to see this button.
            var message = button.AddComponent<UIButtonMessage>();
            message.target = target.gameObject;
            message.functionName = functionName;
            return message;
        }

        /// <summary>Buttons that each send their handler to the window.</summary>
        private static void Messages(Component window, params (GameObject Button, string Handler)[] buttons)
        {
            foreach (var (button, handler) in buttons)
                Message(button, window, handler);
        }
    }
}
