// Stand-in for the Heyzap ad types: ads load nothing, so a fetch answers "fetch_failed" and a show "failed".
using System;

namespace Heyzap
{
    public static class HZInterstitialAd
    {
        private static Action<string, string> listener;

        public static void SetDisplayListener(Action<string, string> displayListener) { listener = displayListener; }

        public static void Fetch(string tag) { if (listener != null) listener("fetch_failed", tag); }

        public static void ShowWithOptions(HZShowOptions options) { if (listener != null) listener("failed", options.Tag); }
    }

    public static class HZIncentivizedAd
    {
        private static Action<string, string> listener;

        public static void SetDisplayListener(Action<string, string> displayListener) { listener = displayListener; }

        public static void Fetch(string tag) { if (listener != null) listener("fetch_failed", tag); }

        public static void ShowWithOptions(HZIncentivizedShowOptions options) { if (listener != null) listener("failed", options.Tag); }
    }

    public static class HZVideoAd
    {
        // No video ad is ever fetched or shown, so nothing is told.
        public static void SetDisplayListener(Action<string, string> displayListener) { }
    }

    public class HZShowOptions
    {
        public string Tag { get; set; }
    }

    public class HZIncentivizedShowOptions : HZShowOptions
    {
    }
}
