using UnityEngine;

namespace Management.Advertisement
{
    public class AdBuddizWrapper :FullscreenAdWrapper
    {

        public AdBuddizWrapper() : base()
        {
            
        }

        public override void Initialize()
        {
            // Must run before readiness checks or showing.
            AdBuddizBinding.init();
        }

        public override bool IsFullscreenAvaliable()
        {
            return AdBuddizBinding.isReadyToShowAd();
        }

        public override void ShowFullscreen(UserInterface.UserInterfaceHelper.SceneType? sceneAfter)
        {
            _sceneAfter = sceneAfter;
            // Readiness is checked again here: with no ad loaded no ad shows, and the stored scene
            // follows only when the game returns from the background.
            if(AdBuddizBinding.isReadyToShowAd())
                AdBuddizBinding.showAd();
        }
    }
}
