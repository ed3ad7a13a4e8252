/*
 * Shared scene handling for fullscreen ads: ShowFullscreen stores the scene to open afterwards,
 * and FullscreenAdFinished opens it once.
 */
using UserInterface;
using static UserInterface.UserInterfaceHelper;

namespace Management.Advertisement
{
    public abstract class FullscreenAdWrapper : AdvertisementWrapper
    {
        protected SceneType? _sceneAfter;

        protected void FullscreenAdFinished()
        {
            // With no pending scene nothing happens; clearing it at the end makes repeated finish
            // signals harmless.
            if (_sceneAfter == null) return;

            if (Managers.AppGameGui != null)
                StartCoroutine(Managers.AppGameGui.SwitchScenes(SceneType.None, _sceneAfter.Value));
            else if (Managers.AppMenu != null)
                StartCoroutine(Managers.AppMenu.SwitchScenes(SceneType.None, _sceneAfter.Value));

            CacheNextAd();
            _sceneAfter = null;
        }

        protected virtual void CacheNextAd()
        {
        }

        protected virtual void HandlePause(bool paused)
        {
        }

        /// <summary>
        /// Returning from pause with a scene still pending completes the transition even if the
        /// network sent no close event.
        /// </summary>
        private void OnApplicationPause(bool paused)
        {
            if(!paused && _sceneAfter != null)
                FullscreenAdFinished();
        }
    }
}
