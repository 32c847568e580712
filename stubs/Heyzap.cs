// Stand-in for the Heyzap ad SDK: fetched ads "play" at once and tell their listener each state; banners print.
using System;

namespace Heyzap
{
    public static class HeyzapAds
    {
        // There is no ad network to sign in to.
        public static void Start(string publisherId, int options)
        {
        }
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        private static AdDisplayListener listener;
        private static bool ready;

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static void Fetch()
        {
            ready = true;
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        private const string Tag = "default";
        private static AdDisplayListener listener;
        private static bool ready;

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static void Fetch()
        {
            ready = true;
        }

        public static bool IsAvailable()
        {
            return ready;
        }

        // Plays a fetched video to its end. The ad is used up first, so a Fetch from the
        // listener readies the next one.
        public static void Show()
        {
            if (!ready)
            {
                return;
            }
            ready = false;
            string[] states = { "show", "audio_starting", "audio_finished", "incentivized_result_complete", "hide" };
            foreach (string state in states)
            {
                if (listener != null)
                {
                    listener(state, Tag);
                }
            }
        }
    }

    public class HZBannerShowOptions
    {
        public const string POSITION_TOP = "top";

        public string Position = POSITION_TOP;
    }

    public static class HZBannerAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        private const string Tag = "default";
        private static AdDisplayListener listener;
        private static string shownAt;

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        // Prints only when the banner appears or moves; showing it again where it is changes nothing.
        public static void ShowWithOptions(HZBannerShowOptions options)
        {
            string position = options != null && options.Position != null ? options.Position : HZBannerShowOptions.POSITION_TOP;
            if (shownAt == position)
            {
                return;
            }
            shownAt = position;
            Console.WriteLine("Banner shown at " + position);
            if (listener != null)
            {
                listener("show", Tag);
            }
        }

        public static void Hide()
        {
            if (shownAt == null)
            {
                return;
            }
            shownAt = null;
            Console.WriteLine("Banner hidden");
            if (listener != null)
            {
                listener("hide", Tag);
            }
        }

        public static void Destroy()
        {
            Hide();
        }
    }
}
