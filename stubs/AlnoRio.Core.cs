// Stand-in for the AlnoRio video-ad service; an ad network is not rebuilt. Playing a video
// reports it watched.
using System;

namespace AlnoRio.Core
{
    public static class VideoAds
    {
        public static void PlayVideo(Action<bool> onFinished)
        {
            onFinished(true);
        }
    }
}
