/*
 * Wires the in-game interface. The game GUI's windows, the toolbar and the level-up window get
 * their widgets moved into holders and panels; named sprites, clips, colors and tweens are filled
 * in; and their buttons get UIButtonMessage targets. The toolbar and level-up setters reparent
 * parts into their holders before calling InPanel. That way, only what still sits directly under
 * the window, mostly the holders, moves into its panel. Widget and Message create the named button
 * objects that Program.Tap finds by name and handler.
 */
using System.Linq;
using Management;
using UnityEngine;
using UserInterface;

namespace Host
{
    public static partial class Scenes
    {
        static partial void SetGameGui(AppGameGui gui)
        {
            var gameGui = gui.GameGui;
            foreach (var window in new UserInterfaceHelper[] { gameGui.WindowStartTa, gameGui.WindowStartFr, gameGui.WindowStartLia, gameGui.WindowStartVp, gui.Pause, gui.Controls,
                                                                 gui.Mechanic, gui.Store, gui.StoreStars, gui.StoreCoins, gui.StoreFreeOffers, gui.Tutorial, gui.Flashback })
            {
                // Each window's direct children, other than its panel object, move into that
                // panel.
                InPanel(window);
            }

            gui.StoreCoins.SellsCoins = true;
            // Steering and pedals sit mirrored at x = -500 and x = 500, both 250 below the centre.
            gui.Controls.Steering.localPosition = new Vector3(-500f, -250f, 0f);
            gui.Controls.Pedals.localPosition = new Vector3(500f, -250f, 0f);
        }

        /// <summary>The toolbar's parts sit in their holders, the holders in the toolbar's panel.</summary>
        static partial void SetToolbar(ToolbarHelper toolbar)
        {
            var common = toolbar.Common;
            common.GameModeSprites = new[] { "mode_ta", "mode_fr", "mode_lia", "mode_vp" };
            Under(common.Holder, common.GameModeIcon, common.StageLevelInfo);

            var ta = toolbar.TimeAttack;
            ta.TrophyOffName = "trophy_off";
            ta.TrophyBronzeName = "trophy_bronze";
            ta.TrophySilverName = "trophy_silver";
            ta.TrophyGoldName = "trophy_gold";
            ta.Beep1 = new AudioClip { name = "beep1" };
            ta.Beep2 = new AudioClip { name = "beep2" };
            // Sibling order follows this list: time, goal time, world time, trophy, then the
            // unlimited-time icon.
            Under(ta.Holder, ta.Time, ta.GoalTime, ta.WorldTime, ta.TrophyIcon, ta.UnlimitedTimeIcon);

            var fr = toolbar.FreeRide;
            Under(fr.Holder, fr.Tooltip.transform, fr.Star1, fr.Star2, fr.Star3, fr.Star4, fr.Star5);

            var lia = toolbar.LostInAction;
            Under(lia.Holder, lia.Reward, lia.Progress, lia.ProgressBarSprite, lia.Grid);
            // The star prefab gets its sprite and is then deactivated, so the template object
            // itself stays hidden.
            lia.StarPrefab.AddComponent<UISprite>();
            lia.StarPrefab.SetActive(false);

            var gas = toolbar.DamageGas;
            Under(gas.Holder, gas.NormalHolder.transform, gas.UnlimitedHolder.transform, gas.FuelAnim.Holder.transform, gas.DamageAnim.Holder.transform);
            Under(gas.NormalHolder, gas.FuelBar, gas.DamageBar);
            Under(gas.UnlimitedHolder, gas.UnlimitedTime, gas.UnlimitedLabel);
            // Each bar animation gets a half-second TweenScale. It starts disabled, so it does not
            // play on its own, and it is listed in that animation's Tweens.
            foreach (var anim in new[] { gas.FuelAnim, gas.DamageAnim })
            {
                var tween = anim.Holder.AddComponent<TweenScale>();
                tween.duration = 0.5f;
                tween.enabled = false;
                anim.Tweens.Add(tween);
            }

            var floats = toolbar.Floats;
            foreach (var item in new[] { floats.Stars, floats.Coins, floats.Fuel, floats.Damage, floats.Experience, floats.TimePenalty })
            {
                Under(item.Float, item.Value);
            }

            var achievements = toolbar.Achievements;
            // Five new sprites, AchievementStar0 to AchievementStar4, are made here. They are
            // moved under the parent after the title, glow and trophy, so they follow those in
            // sibling order.
            achievements.Stars = Enumerable.Range(0, 5).Select(i => new GameObject("AchievementStar" + i).AddComponent<UISprite>()).ToArray();
            achievements.TrophyDone = "achievement_done";
            achievements.TrophyProgress = "achievement_progress";
            achievements.StarDone = "achievement_star_done";
            achievements.Star = "achievement_star";
            achievements.GlowGold = new Color(1f, 0.8f, 0f, 1f);
            achievements.GlowBlue = new Color(0f, 0.5f, 1f, 1f);
            Under(achievements.Parent, achievements.Title, achievements.Glow, achievements.Trophy);
            Under(achievements.Parent, achievements.Stars);

            var currency = toolbar.Currency;
            currency.StoreButtonGlowInterval = 10;
            Under(currency.Parent.gameObject, currency.CurrencyLabel, currency.StoreButton, currency.StoreButtonGlow.transform);
            // The store button sends BtnStoreClick to the toolbar itself, so a tap for it names
            // the toolbar's object as its window.
            Message(currency.StoreButton.gameObject, toolbar, "BtnStoreClick");
            toolbar.Level.LevelProgressBar.width = 200;
            Under(toolbar.Level.LevelHolder.gameObject, toolbar.Level.LevelProgressBar, toolbar.Level.LevelValue);
            Under(toolbar.GameProgress.Parent, toolbar.GameProgress.GameProgress, toolbar.GameProgress.CarProgress);
            // Runs last. The holders, still direct children of the toolbar, move into its panel
            // and keep the parts placed in them above.
            InPanel(toolbar);
        }

        /// <summary>The info panel (level, reward, unlocks) and the gift panel sit in the window's panel.</summary>
        static partial void SetLevelUp(LevelUpHelper levelUp)
        {
            Under(levelUp.InfoHolder, levelUp.Title, levelUp.Message, levelUp.Features);
            Under(levelUp.GiftHolder, levelUp.GiftsRemained, levelUp.GiftChoosen, levelUp.Gift1, levelUp.Gift2, levelUp.Gift3);
            // GetReward is a new sprite inside the info holder. It and the three gifts send their
            // handlers to the level-up window, not to the holders.
            Messages(levelUp, (Widget<UISprite>(levelUp.InfoHolder, "GetReward").gameObject, "BtnGetRewardClick"),
                (levelUp.Gift1.gameObject, "BtnGift1"), (levelUp.Gift2.gameObject, "BtnGift2"), (levelUp.Gift3.gameObject, "BtnGift3"));
            // The info and gift holders, already filled above, move into the window's panel here.
            InPanel(levelUp);
            levelUp.GiftUnpacked = "gift_closed";
            levelUp.GiftLines = "gift_lines";
            levelUp.GiftStars = "gift_stars";
            levelUp.GiftCoins = "gift_coins";
            levelUp.GiftFlashback = "gift_flashback";
            levelUp.GiftSkipLevel = "gift_skip_level";
            levelUp.GiftRefuel = "gift_refuel";
            levelUp.GiftRepair = "gift_repair";
            levelUp.LevelUpSound = new AudioClip { name = "level_up" };
        }
    }
}
