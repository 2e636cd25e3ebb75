// Stand-in for Unity Ads: no network and no real ads. Initialize makes one video ready; Show
// prints a line, uses it up and reports it played to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool ready;

        public static void Initialize(string gameId)
        {
            ready = true;
        }

        public static bool IsReady()
        {
            return ready;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            ready = false;
            Console.WriteLine("Unity Ads video played");
            options.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
