// Stand-in for the game's AdMob wrapper: no ad network here, so an interstitial only logs that it stood in.
using UnityEngine;

namespace Ads
{
    public static class AdmobController
    {
        // The interstitial shown between scenes: logs and shows nothing.
        public static void SceneLoading()
        {
            Debug.Log("[Ads] interstitial between scenes (stand-in: nothing shown)");
        }
    }

    // How a shown ad ended.
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }
}
