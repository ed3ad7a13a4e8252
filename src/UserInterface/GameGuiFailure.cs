namespace UserInterface
{
    using System;
    using Management;
    using UnityEngine;

    /// <summary>
    /// A failure tile of the finish window (flashback or skip level): its look, whether it can be
    /// tapped, and what it costs (free, free credits, coins, or a rewarded video).
    /// </summary>
    [Serializable]
    public class GameGuiFailure
    {
        public enum FailureTileState
        {
            Enabled,
            Disabled,
            Gray,
            Hidden
        }

        public GameObject Parent;
        public UIImageButton Button;
        public GameObject PriceHolder;
        public UILabel Price;
        public GameObject VideoIcon;

        /// <summary>
        /// The rewarded video that can pay for this tile: Flashback or SkipLevel.
        /// </summary>
        public AppAdvertisement.VideoType Video;

        /// <summary>
        /// True while the tile offers a video instead of a price.
        /// </summary>
        public bool ReadyForVideo { get; private set; }

        /// <summary>
        /// A video is offered only when something would be paid in coins, the settings allow it and
        /// a video is available; after a tap finds none, the next Reset shows the coin price.
        /// </summary>
        public void Reset(FailureTileState state, int freeCredits, int coinCost, bool free)
        {
            var economy = AppRunner.GameConfig.Settings.Economy;
            var videoAllowed = Video == AppAdvertisement.VideoType.Flashback ? economy.FlashbackAfterVideo : economy.SkipLevelAfterVideo;

            ReadyForVideo = state == FailureTileState.Enabled && !free && freeCredits == 0 && coinCost > 0 && videoAllowed &&
                            AppAdvertisement.IsAvailable(AppAdvertisement.AdType.Video, Video);
            VideoIcon.SetActive(ReadyForVideo);

            if (free || ReadyForVideo)
                Price.text = string.Empty;
            else if (freeCredits > 0)
                Price.text = "x" + freeCredits;
            else
                Price.text = coinCost > 0 ? string.Format("[@] {0:#,##0}", coinCost) : string.Empty;

            ResetState(state);
        }

        /// <summary>
        /// Changes only the look: Enabled can be tapped; Disabled keeps the price but not the tap;
        /// Gray (not applicable) shows neither; Hidden hides the tile.
        /// </summary>
        public void ResetState(FailureTileState state)
        {
            Parent.SetActive(state != FailureTileState.Hidden);
            Button.isEnabled = state == FailureTileState.Enabled;
            PriceHolder.SetActive(state == FailureTileState.Enabled || state == FailureTileState.Disabled);
        }
    }
}
