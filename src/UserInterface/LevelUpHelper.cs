/*
 * Drives the level-up dialog in two stages. Refresh fills the info panel from a LevelUpEventArgs:
 * a coin reward summed over the levels gained, and a list of cars, game modes, upgrade stages,
 * paint and rims whose required level falls inside the gained range. Pressing the reward button
 * pays that sum and swaps to a gift panel, where the player opens one gift per level gained.
 * GetGift draws a random prize and counts the gift down. After a two-second pause it either
 * re-arms the gifts or leaves the scene. _reward and _gifts are set by Refresh and must be in
 * place before the button handlers run.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace UserInterface
{
    public class LevelUpHelper : UserInterfaceHelper
    {
        /// <summary>
        /// Panel with the title, message and feature list; Refresh shows it and it is hidden once
        /// the reward is taken.
        /// </summary>
        public GameObject InfoHolder;
        /// <summary>
        /// Panel with the three gift sprites; it is shown only after the reward button is pressed.
        /// </summary>
        public GameObject GiftHolder;

        public UILabel Title;
        public UILabel Message;
        public UILabel Features;
        public UILabel GiftsRemained;
        /// <summary>
        /// Marker sprite that is moved over the opened gift and given the prize sprite.
        /// </summary>
        public UISprite GiftChoosen;
        public UISprite Gift1;
        public UISprite Gift2;
        public UISprite Gift3;
        /// <summary>
        /// These are sprite names, not assets. GiftUnpacked is the closed look, GiftLines marks an
        /// opened gift, and the rest are prize icons set on GiftChoosen.
        /// </summary>
        public String GiftUnpacked;
        public String GiftLines;
        public String GiftStars;
        public String GiftCoins;
        public String GiftFlashback;
        public String GiftSkipLevel;
        public String GiftRefuel;
        public String GiftRepair;

        public AudioClip LevelUpSound;

        /// <summary>
        /// Cleared while a gift is being opened, so further clicks are ignored until ResetGifts
        /// sets it again.
        /// </summary>
        private Boolean _giftsClickable;
        /// <summary>
        /// Coins paid by BtnGetRewardClick, computed in Refresh.
        /// </summary>
        private Int32 _reward;
        /// <summary>
        /// Gifts left to open; it starts at the number of levels gained and drops by one per opened
        /// gift.
        /// </summary>
        private Int32 _gifts;

        /// <summary>
        /// The dialog starts hidden at a fixed position until Show is called.
        /// </summary>
        private void Start()
        {
            InterfaceObject.transform.position = new Vector3(0, 600, 2);
            InterfaceObject.SetActive(false);
        }

        public override IEnumerator Show(Boolean visible)
        {
            if (visible)
            {
                // The sound plays before the base transition, so it starts as the dialog appears.
                NGUITools.PlaySound(LevelUpSound);
            }
            
            yield return StartCoroutine(base.Show(visible));
        }

        public void Refresh(Profiles.LevelUpEventArgs e)
        {
            // The reward is the sum of every new level: going from 3 to 5 gives 4 + 5 = 9 coins
            // and 2 gifts. If After is not above Before, the loop does not run, the reward is 0
            // and _gifts is zero or negative.
            _reward = 0;
            for (Int32 i = e.Before + 1; i <= e.After; i++)
            {
                _reward += i;
            }
            _gifts = e.After - e.Before;

            Title.text = String.Format(GameLocalization.LevelUp.Title, e.After);
            Message.text = String.Format(GameLocalization.LevelUp.Message, _reward + " " + GameLocalization.Common.Currency.GetCoin(_reward));

            String newFeature = String.Empty;

            // VEHICLE PART
            Int32 vehicleCount = Managers.Runner.Config.Settings.Cars
                    .Where(c => c.Unlockable && c.RequiredLevel > e.Before && c.RequiredLevel <= e.After && !Managers.Profiles.Player.UnlockedCars.Select(uc => uc.Type).Contains(c.Type))
                    .Count();
            // Counted cars are unlockable, have a required level from Before+1 to After, and are
            // not already in the player's unlocked list; one line reports their total.
            if (vehicleCount > 0)
            {
                newFeature += "- " + vehicleCount + " " + GameLocalization.LevelUp.Feat.GetNewCar(vehicleCount) + Environment.NewLine;
            }

            // Upgrade stages are summed over all new levels and reported as a single line after
            // the loop. Game modes, paint and rims each add their own line at the level that
            // unlocks them.
            Int32 upgradeCount = 0;
            for (Int32 i = e.Before + 1; i <= e.After; i++)
            {
                // GAMEMODE PART
                if (Managers.Runner.Config.Settings.GameModes.TimeAttackReqLevel == i)
                {
                    newFeature += "- " + GameLocalization.LevelUp.Feat.GameMode + ": " + GameLocalization.Game.GameModes.TimeAttack + Environment.NewLine;
                }
                if (Managers.Runner.Config.Settings.GameModes.FreeRideReqLevel == i)
                {
                    newFeature += "- " + GameLocalization.LevelUp.Feat.GameMode + ": " + GameLocalization.Game.GameModes.FreeRide + Environment.NewLine;
                }
                if (Managers.Runner.Config.Settings.GameModes.LostInActionReqLevel == i)
                {
                    newFeature += "- " + GameLocalization.LevelUp.Feat.GameMode + ": " + GameLocalization.Game.GameModes.LostInAction + Environment.NewLine;
                }

                // UPGRADE PART
                upgradeCount += CalculateUpgradesCount(Managers.Runner.Config.Settings.Costs.UpgradeSpeed, i);
                upgradeCount += CalculateUpgradesCount(Managers.Runner.Config.Settings.Costs.UpgradeAcceleration, i);
                upgradeCount += CalculateUpgradesCount(Managers.Runner.Config.Settings.Costs.UpgradeBrakes, i);
                upgradeCount += CalculateUpgradesCount(Managers.Runner.Config.Settings.Costs.UpgradeTurning, i);
                upgradeCount += CalculateUpgradesCount(Managers.Runner.Config.Settings.Costs.UpgradeFuel, i);
                upgradeCount += CalculateUpgradesCount(Managers.Runner.Config.Settings.Costs.UpgradeDamage, i);

                if (Managers.Runner.Config.Settings.Costs.CustomPaint.RequiredLevel == i)
                {
                    newFeature += "- " + GameLocalization.LevelUp.Feat.Painting + Environment.NewLine;
                }

                if (Managers.Runner.Config.Settings.Costs.RimsSilver.RequiredLevel == i)
                {
                    newFeature += "- " + GameLocalization.LevelUp.Feat.RimsS + Environment.NewLine;
                }

                if (Managers.Runner.Config.Settings.Costs.RimsBlack.RequiredLevel == i)
                {
                    newFeature += "- " + GameLocalization.LevelUp.Feat.RimsB + Environment.NewLine;
                }

                if (Managers.Runner.Config.Settings.Costs.RimsChrome.RequiredLevel == i)
                {
                    newFeature += "- " + GameLocalization.LevelUp.Feat.RimsC + Environment.NewLine;
                }

                if (Managers.Runner.Config.Settings.Costs.RimsGolden.RequiredLevel == i)
                {
                    newFeature += "- " + GameLocalization.LevelUp.Feat.RimsG + Environment.NewLine;
                }
            }
            if (upgradeCount > 0)
            {
                newFeature += "- " + upgradeCount + " " + GameLocalization.LevelUp.Feat.GetUpgrade(upgradeCount) + Environment.NewLine;
            }

            // With nothing unlocked in the range, the feature list shows the localized None text
            // instead of an empty string.
            if (newFeature.Length == 0)
            {
                newFeature = GameLocalization.LevelUp.Feat.None;
            }

            Features.text = String.Format(GameLocalization.LevelUp.Features, newFeature);
            
            // The info panel comes first; the gift panel stays hidden until the reward button is
            // pressed.
            InfoHolder.SetActive(true);
            GiftHolder.SetActive(false);
        }

        /// <summary>
        /// Returns how many of the upgrade's three stages require exactly this level, from 0 to 3;
        /// two stages at level 7 give 2 when level is 7.
        /// </summary>
        private Int32 CalculateUpgradesCount(Management.SettingsUpgradeItem upgrade, Int32 level)
        {
            Int32 count = 0;
            if (upgrade.Stage1.RequiredLevel == level)
            {
                count++;
            }
            if (upgrade.Stage2.RequiredLevel == level)
            {
                count++;
            }
            if (upgrade.Stage3.RequiredLevel == level)
            {
                count++;
            }

            return count;
        }

        /// <summary>
        /// Readies the gift panel for the next pick: all three gifts look closed again, the marker
        /// is hidden, the remaining count is shown and clicks are accepted.
        /// </summary>
        private void ResetGifts()
        {
            GiftChoosen.gameObject.SetActive(false);

            UISprite[] spr = new UISprite[3] { Gift1, Gift2, Gift3 };
            foreach (var gift in spr)
            {
                gift.spriteName = GiftUnpacked;
                gift.MakePixelPerfect();
            }

            GiftsRemained.text = String.Format(GameLocalization.LevelUp.GiftsRemain, _gifts);

            _giftsClickable = true;
        }

        /// <summary>
        /// giftNr is 1-based, 1 to 3, matching Gift1 to Gift3, and is used minus one as the index
        /// into the sprite array.
        /// </summary>
        IEnumerator GetGift(Int32 giftNr)
        {
            // A click that arrives while another gift is opening, or after the last one, ends here
            // with no effect.
            if (!_giftsClickable)
            {
                yield break;
            }

            _giftsClickable = false;
            
            UISprite[] spr = new UISprite[3] { Gift1, Gift2, Gift3 };
            spr[giftNr - 1].spriteName = GiftLines;
            spr[giftNr - 1].MakePixelPerfect();

            // The marker takes the chosen gift's local position, so it sits over that gift when it
            // is shown further down.
            GiftChoosen.transform.localPosition = spr[giftNr - 1].transform.localPosition;
            // The generator is reseeded from the whole seconds of game time before each draw.
            UnityEngine.Random.seed = (Int32)Time.time;
            // r is 0 to 99. The branches below give 60% stars, 15% coins, 15% free flashback, 5%
            // refuel, 4% repair and 1% skip level.
            Int32 r = UnityEngine.Random.Range(0, 100);

            if (r >= 0 && r < 60)
            {
                GiftChoosen.spriteName = GiftStars;
                Int32 amount = 0;
                // Stars: r 0-4 gives 10, 5-14 gives 7, everything else gives 3.
                if (r >= 0 && r < 5) amount = 10;
                else if (r >= 5 && r < 15) amount = 7;
                else amount = 3; 

                // The star amount is scaled by PlayerLevel minus the gifts still unopened. At
                // level 5 with 2 gifts left, the first pick multiplies by 3, and the second, after
                // _gifts drops to 1, multiplies by 4. A roll of 20 on the first pick thus gives 3
                // * 3 = 9.
                Managers.Profiles.ActionEarn(amount * (Managers.Profiles.Player.PlayerLevel - _gifts), 0, 0);
            }
            else if (r >= 60 && r < 75)
            {
                GiftChoosen.spriteName = GiftCoins;
                Int32 amount = 0;
                // Coins: r 60-61 gives 5, 62-65 gives 3 and 66-74 gives 1, scaled by the same
                // level factor as stars and passed in the second argument of ActionEarn.
                if (r >= 60 && r < 62) amount = 5;
                else if (r >= 62 && r < 66) amount = 3;
                else amount = 1;

                Managers.Profiles.ActionEarn(0, amount * (Managers.Profiles.Player.PlayerLevel - _gifts), 0);
            }
            else if (r >= 75 && r < 90)
            {
                GiftChoosen.spriteName = GiftFlashback;

                Managers.Profiles.Player.UnlockedFeatures.FreeFlashbacks++;
            }
            else if (r >= 90 && r < 95)
            {
                GiftChoosen.spriteName = GiftRefuel;

                Managers.Profiles.Player.UnlockedFeatures.FreeRefuels++;
            }
            else if (r >= 95 && r < 99)
            {
                GiftChoosen.spriteName = GiftRepair;

                Managers.Profiles.Player.UnlockedFeatures.FreeRepairs++;
            }
            else if (r >= 99)
            {
                GiftChoosen.spriteName = GiftSkipLevel;

                Managers.Profiles.Player.UnlockedFeatures.FreeSkipLevel++;
            }

            GiftChoosen.gameObject.SetActive(true);
            GiftChoosen.MakePixelPerfect();

            // The count drops only after the prize is granted, which is why the level factor above
            // uses the value from before this gift.
            _gifts--;
            GiftsRemained.text = String.Format(GameLocalization.LevelUp.GiftsRemain, _gifts);

            // The pause keeps the opened gift and prize visible before the panel is reset or
            // closed, and _giftsClickable stays false throughout.
            yield return new WaitForSeconds(2f);

            if (_gifts > 0)
            {
                ResetGifts();
            }
            else
            {
                // The scene switch goes through whichever of AppMenu or AppGameGui exists, checked
                // in that order; if neither exists, no switch is started.
                if (Managers.AppMenu != null)
                {
                    StartCoroutine(Managers.AppMenu.SwitchToLastScene());
                }
                else if (Managers.AppGameGui != null)
                {
                    StartCoroutine(Managers.AppGameGui.SwitchToLastScene());
                }

                // WillAskForPermission is read before StoryLevelUp runs, and the rating prompt is
                // requested only when it was false at that point.
                Boolean rate = !Management.AppFacebooks.WillAskForPermission;
                Management.AppFacebooks.StoryLevelUp(Managers.Profiles.Player.PlayerLevel);

                if (rate)
                {
                    Management.AppRunner.Rate(Management.AppRunner.RatingSystemStarterType.LevelUp);
                }
            }
        }

        /// <summary>
        /// Pays the coins from Refresh through the second argument of ActionEarn, then swaps
        /// panels. ResetGifts runs first, so the gift panel is ready when it becomes visible.
        /// </summary>
        private void BtnGetRewardClick(GameObject button)
        {
            Managers.Profiles.ActionEarn(0, _reward, 0);

            InfoHolder.SetActive(false);
            ResetGifts();
            GiftHolder.SetActive(true);
        }

        /// <summary>
        /// Each gift button starts GetGift as a coroutine with its own 1-based number.
        /// </summary>
        private void BtnGift1()
        {
            StartCoroutine(GetGift(1));
        }

        private void BtnGift2()
        {
            StartCoroutine(GetGift(2));
        }

        private void BtnGift3()
        {
            StartCoroutine(GetGift(3));
        }
    }
}
