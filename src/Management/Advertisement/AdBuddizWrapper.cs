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
            // Readiness is checked again here, so calling this with no ad loaded does nothing
            // rather than reaching showAd.
            if(AdBuddizBinding.isReadyToShowAd())
                AdBuddizBinding.showAd();
        }
    }
}
