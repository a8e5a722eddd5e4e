/*
 * Turns one averaged round-trip value into what the drawing views need: a bar level, a status
 * label, background and foreground colours, and mouth geometry for StatusView. Update either
 * resets to an idle state, or it records the sample and picks one of six bands, from no response
 * to very slow, by testing the DrabeVexStatus thresholds in ascending order. The public fields are
 * overwritten on every call, so readers see only the latest result.
 */
using Android.Graphics;
using DrareBex.DrabeVexData;
using DrareBex.DrabeVexNetwork;
using System;
using System.Collections.Generic;

namespace DrareBex.DrabeVexUserInterface
{
    public class DrabeVexSegmentRealTime
    {
        /// <summary>
        /// RttLevelView colours cell i while i is below Level, so a value of 12.3 fills cells 0 to
        /// 12.
        /// </summary>
        public double Level;
        public string StrStatus;
        public Color CurrentBackgrndColor;
        public Color CurrentForegrndColor;
        /// <summary>
        /// StartY of -1 means a straight mouth; any other value shifts the arc's box down in
        /// half-radius steps. The angles go to Canvas.DrawArc, measured clockwise from three
        /// o'clock.
        /// </summary>
        public float StartY;
        public int StartAngle;
        public int SweepAngle;
        int _lang;
        /// <summary>
        /// Grows by one entry per non-idle Update and is emptied only by an idle Update.
        /// </summary>
        public List<double> ListAverage = new List<double>();
        public DrabeVexSegmentRealTime(int lang)
        {
            _lang = lang;
        }
        public void Update(bool idle, double avg)
        {
            try
            {
                // Idle fills the whole column in gray with a flat mouth and discards the collected
                // samples.
                if (idle)
                {
                    ListAverage.Clear();
                    Level = DrabeVexStatus.NBR_LEVELS;
                    StrStatus = "";
                    CurrentBackgrndColor = DrabeVexColors.Gray;
                    CurrentForegrndColor = DrabeVexColors.BlueText;

                    StartY = -1;
                    StartAngle = 0;
                    SweepAngle = 0;
                }
                else
                {
                    ListAverage.Add(avg);
                    // Zero is taken as no reply: Level 0 leaves every bar cell empty, and the red
                    // frown traces the upper half of the box.
                    if (avg == 0)
                    {
                        Level = 0;
                        StrStatus = DrabeVexLang.NoResponse[_lang];
                        CurrentBackgrndColor = DrabeVexColors.RedRtt;
                        CurrentForegrndColor = DrabeVexColors.WhiteText;

                        StartY = 0.5f;
                        StartAngle = 180;
                        SweepAngle = 180;
                    }
                    else
                    {
                        // Larger averages give lower levels. For example, avg 9 gives NBR_LEVELS +
                        // 10·log10(0.1) = NBR_LEVELS − 10, and avg 99 gives NBR_LEVELS − 20. Very
                        // large values push Level below zero, which also leaves the bar empty.
                        Level = DrabeVexStatus.NBR_LEVELS + 10 * Math.Log10(1 / (1 + avg));
                        if (avg <= DrabeVexStatus.RTT_LEVEL_VERY_FAST)
                        {
                            StrStatus = DrabeVexLang.VeryFast[_lang];
                            CurrentBackgrndColor = DrabeVexColors.GreenRtt;
                            CurrentForegrndColor = DrabeVexColors.WhiteText;

                            StartY = 0f;
                            StartAngle = 0;
                            // Starting at 0° and sweeping 180° traces the lower half of the box, a
                            // full smile; the fast band uses only the 90° around the bottom.
                            SweepAngle = 180;
                        }
                        else if (avg <= DrabeVexStatus.RTT_LEVEL_FAST)
                        {
                            StrStatus = DrabeVexLang.Fast[_lang];
                            CurrentBackgrndColor = DrabeVexColors.GreenRtt;
                            CurrentForegrndColor = DrabeVexColors.WhiteText;

                            StartY = 0f;
                            StartAngle = 45;
                            SweepAngle = 90;
                        }
                        else if (avg <= DrabeVexStatus.RTT_LEVEL_MEDIUM)
                        {
                            StrStatus = DrabeVexLang.Medium[_lang];
                            CurrentBackgrndColor = DrabeVexColors.YellowRtt;
                            CurrentForegrndColor = DrabeVexColors.BlueText;

                            StartY = -1;
                            StartAngle = 0;
                            SweepAngle = 0;
                        }
                        else if (avg <= DrabeVexStatus.RTT_LEVEL_SLOW)
                        {
                            StrStatus = DrabeVexLang.Slow[_lang];
                            CurrentBackgrndColor = DrabeVexColors.OrangeRtt;
                            CurrentForegrndColor = DrabeVexColors.BlueText;

                            StartY = 1f;
                            StartAngle = 225;
                            SweepAngle = 90;
                        }
                        else
                        {
                            StrStatus = DrabeVexLang.VerySlow[_lang];
                            CurrentBackgrndColor = DrabeVexColors.OrangeRtt;
                            CurrentForegrndColor = DrabeVexColors.BlueText;

                            StartY = 0.5f;
                            StartAngle = 180;
                            SweepAngle = 180;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                new DrabeVexLog().WriteLog(e.ToString());
                throw new Exception(e.ToString());
            }
        }
    }//public class DrabeVexSegmentRealTime
}//namespace DrareBex.DrabeVexUserInterface
