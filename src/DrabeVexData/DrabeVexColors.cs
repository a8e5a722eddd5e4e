/*
 * Supplies shared Android colors as public static fields: four custom RGB shades, plus named
 * aliases mapped onto built-in Android colors.
 */
using Android.Graphics;
using DrareBex.DrabeVexData;
using Java.Net;

namespace DrareBex.DrabeVexData
{
    public static class DrabeVexColors
    {
        /// <summary>
        /// The three-argument Color constructor builds an opaque color, so alpha is 255 for these
        /// custom shades.
        /// </summary>
        static public Color MyYellow = new Color(234, 195, 0);
        static public Color MyBlue = new Color(75, 180, 230);
        static public Color MyRed = new Color(255, 80, 80);
        static public Color MyViolet = new Color(168, 133, 216);

        /// <summary>
        /// These fields are not readonly, so assigning one changes it for every later reader;
        /// because Color is a struct, readers get copies.
        /// </summary>
        static public Color WhiteText = Color.White;
        static public Color WhiteBackText = Color.White;
        static public Color WhiteBackLayout = Color.White;
        static public Color WhiteGray = Color.LightSlateGray;
        static public Color BlueText = Color.MidnightBlue;
        static public Color BlueStep = Color.PowderBlue;
        static public Color BlueCurve = Color.SteelBlue;
        static public Color BlueTitle = Color.SteelBlue;
        static public Color Black = Color.Black;
        static public Color GreenMenu = Color.Teal;
        static public Color GreenCurve = Color.Green;
        static public Color GreenRtt = Color.MediumSeaGreen;
        static public Color Gray = Color.LightGray;
        static public Color OrangeStep = Color.OrangeRed;
        /// <summary>
        /// OrangeWarning and OrangeRtt hold equal but separate values, so changing one leaves the
        /// other as Coral.
        /// </summary>
        static public Color OrangeWarning = Color.Coral;
        static public Color OrangeRtt = Color.Coral;
        static public Color RedText = Color.Firebrick;
        static public Color RedCurve = Color.Red;
        static public Color RedRtt = Color.Firebrick;
        static public Color SilverOff = Color.Silver;
        static public Color YellowCurve = Color.Yellow;
        static public Color YellowRtt = Color.Gold;
    }
}
