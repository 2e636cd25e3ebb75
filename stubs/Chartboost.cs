// Stand-in for the Chartboost SDK: no network and no real ads. A cache call makes one ad ready at
// that location; showing it prints a line and uses it up, and a rewarded video plays to the end.
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation HomeScreen = new CBLocation("Home Screen");

        readonly string name;

        CBLocation(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public static class Chartboost
    {
        static readonly HashSet<CBLocation> interstitials = new HashSet<CBLocation>();
        static readonly HashSet<CBLocation> rewardedVideos = new HashSet<CBLocation>();

        public static event Action<CBLocation, int> didCompleteRewardedVideo;

        public static void cacheInterstitial(CBLocation location)
        {
            interstitials.Add(location);
        }

        public static bool hasInterstitial(CBLocation location)
        {
            return interstitials.Contains(location);
        }

        public static void showInterstitial(CBLocation location)
        {
            if (interstitials.Remove(location))
                Console.WriteLine("Chartboost interstitial shown at " + location);
        }

        public static void cacheRewardedVideo(CBLocation location)
        {
            rewardedVideos.Add(location);
        }

        public static bool hasRewardedVideo(CBLocation location)
        {
            return rewardedVideos.Contains(location);
        }

        public static void showRewardedVideo(CBLocation location)
        {
            if (rewardedVideos.Remove(location))
            {
                Console.WriteLine("Chartboost rewarded video played at " + location);
                didCompleteRewardedVideo?.Invoke(location, 0);
            }
        }
    }
}
