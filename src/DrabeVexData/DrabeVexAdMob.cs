/*
 * Groups four string constants for AdMob ad setup in a static class; being const, their values are
 * compiled into every caller.
 */
using System;

namespace DrareBex.DrabeVexData
{
    public static class DrabeVexAdMob
    {
        public const String ADS_REWARDED_VIDEO_USER_ID = "YOUR_ADMOB_APP_ID";
        public const String ADS_MAIN_BANNER = "YOUR_ADMOB_BANNER_UNIT_ID";
        public const String ADS_MAIN_INTERSTITIAL = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
        public const String ADS_MAIN_REWARDED = "YOUR_ADMOB_REWARDED_UNIT_ID";
    }
}
