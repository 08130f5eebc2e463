// Stand-in for the game's AdMob wrapper: no ad network here, so an interstitial only logs that it stood
// in, and a rewarded video logs and reports Finished.
using System;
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

        // A rewarded video: nothing is shown, and the answer is that it was watched to the end.
        public static void ShowRewardedVideo(IObserver<ShowResult> result)
        {
            Debug.Log("[Ads] rewarded video (stand-in: an ad stood in, reported as finished)");
            result.OnNext(ShowResult.Finished);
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
