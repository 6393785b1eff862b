// Stand-in for the Unity Ads service (UnityEngine.Advertisements): answers as the host or a test set it, and prints each call.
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
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>
        /// Host-only: whether an ad is ready to show.
        /// </summary>
        public static bool Ready = true;

        /// <summary>
        /// Host-only: how a shown ad ends.
        /// </summary>
        public static ShowResult Result = ShowResult.Finished;

        public static bool IsReady(string placementId)
        {
            Console.WriteLine("Ads: " + placementId + (Ready ? " is ready" : " is not ready"));
            return Ready;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine("Ads: show " + placementId + ": " + Result);
            options.resultCallback(Result);
        }

        internal static void Reset()
        {
            Ready = true;
            Result = ShowResult.Finished;
        }
    }
}
