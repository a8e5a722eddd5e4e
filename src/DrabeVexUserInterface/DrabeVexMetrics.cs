/*
 * Turns fixed base sizes into pixels by multiplying them by the display's ScaledDensity, so
 * results follow both screen density and the user's font scale.
 */
using Android.App;
using DrareBex.DrabeVexData;
using System;

namespace DrareBex.DrabeVexUserInterface
{
    public static class DrabeVexMetrics
    {
        public const float SAMSUNG_J2_BASE = 1.5f;
        public const float BASE_LINE_03 = 2.0f;
        public const float BASE_LINE_04 = 8.0f / 3.0f;
        public const float BASE_LINE_06 = 4;
        public static float GetStrokeWidth(float base_line)
        {
            try
            {
                var density = Application.Context.Resources.DisplayMetrics.ScaledDensity;
                // For example, BASE_LINE_03 (2.0) on a ScaledDensity of 3 gives a 6 px stroke;
                // BASE_LINE_04 is 8/3, about 2.67.
                return base_line * density;
            }
            catch (Exception e)
            {
                new DrabeVexLog().WriteLog(e.ToString());
                throw new Exception(e.ToString());
            }
        }

        public const float _BASE_TEXT = 16.0f;
        public static float GetTextSize()
        {
            try
            {
                var density = Application.Context.Resources.DisplayMetrics.ScaledDensity;
                // With a ScaledDensity of 2 the text size is 16 × 2 = 32 px, ready for
                // Paint.TextSize.
                return _BASE_TEXT * density;
            }
            catch (Exception e)
            {
                new DrabeVexLog().WriteLog(e.ToString());
                throw new Exception(e.ToString());
            }
        }
    } //public static class DrabeVexMetrics
} //namespace DrareBex.DrabeVexUserInterface
