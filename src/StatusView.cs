/*
 * Before each draw, the segment is forced into its idle state when status views are turned off, or
 * when it is the WiFi segment and WiFi is not connected. The face is then repainted into an
 * off-screen bitmap, which is reused while the size stays the same, and copied to the screen. Its
 * colour and mouth come entirely from the segment object's fields as set by Update.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using DrareBex.DrabeVexData;
using DrareBex.DrabeVexNetwork;
using DrareBex.DrabeVexUserInterface;
using System;

namespace DrareBex
{
    /// <summary>
    /// Draws a face: a filled circle in the segment's colour, two black eyes, and a mouth shaped by
    /// the StartY, StartAngle and SweepAngle values from DrabeVexSegmentRealTime.
    /// </summary>
    public class StatusView : View
    {
        Paint _paint;
        Bitmap _bufferedBitmap;
        Canvas _bufferedCanvas;
        int _myWidth, _myHeight;
        int _segment;
        DrabeVexStatus _status;
        DrabeVexSegmentRealTime _segmentRT;

        #region Constructor
        public StatusView(Context context, DrabeVexStatus status, int segment, DrabeVexSegmentRealTime segmentRT) : base(context)
        {
            try
            {
                _segment = segment;
                _status = status;
                _segmentRT = segmentRT;
                _paint = new Paint { AntiAlias = true, TextSize = DrabeVexMetrics.GetTextSize() };
            }
            catch (Exception e)
            {
                new DrabeVexLog().WriteLog(e.ToString());
                throw new Exception(e.ToString());
            }
        }
        #endregion Constructor

        #region Overrides
        protected override void OnDraw(Canvas canvas)
        {
            try
            {
                if (!_status.DisplayStatusViews || (_segment == DrabeVexStatus.WIFI && !_status.IsWiFiConnected()))
                {
                    // This also clears the segment's ListAverage, so earlier samples are lost, and
                    // the face turns gray with a flat mouth.
                    _segmentRT.Update(true, 0);
                }
                Redraw();
                canvas.DrawBitmap(_bufferedBitmap, 0, 0, null);
            }
            catch (Exception e)
            {
                throw new Exception(e.ToString());
            }
        }
        #endregion Overrides

        private void Redraw()
        {
            try
            {
                // As in RttLevelView, LayoutParameters needs explicit positive pixel sizes with
                // width above 10, or CreateBitmap fails.
                _myWidth = LayoutParameters.Width - 10;
                _myHeight = LayoutParameters.Height;

                if (_bufferedCanvas == null || _bufferedBitmap.Width != _myWidth || _bufferedBitmap.Height != _myHeight)
                {
                    _bufferedBitmap = Bitmap.CreateBitmap(_myWidth, _myHeight, Bitmap.Config.Argb8888);
                    _bufferedCanvas = new Canvas(_bufferedBitmap);
                }
                base.OnDraw(_bufferedCanvas);
                _bufferedCanvas.DrawColor(Color.White, PorterDuff.Mode.Clear);
                _paint.Color = _segmentRT.CurrentBackgrndColor;

                _paint.SetStyle(Paint.Style.Fill);
                // Width / 2 is integer division before the float conversion, so a width of 401
                // still centres at 200.
                float xCenter = LayoutParameters.Width / 2;
                float yCenter = LayoutParameters.Height / 2;
                // The face radius is a quarter of the view width. For example, a width
                // of 400 gives a radius of 100.
                float radius = LayoutParameters.Width / 4;
                _bufferedCanvas.DrawCircle(xCenter, yCenter, radius, _paint);
                _paint.Color = Color.Black;
                // Eyes sit a third of the radius left and right of centre and a third above it,
                // each with radius/8. With centre (200, 200) and radius 100 they are at (166.7,
                // 166.7) and (233.3, 166.7), each 12.5 px in radius.
                _bufferedCanvas.DrawCircle(xCenter - (radius / 3), yCenter - (radius / 3), radius / 8, _paint);
                _bufferedCanvas.DrawCircle(xCenter + (radius / 3), yCenter - (radius / 3), radius / 8, _paint);

                float startY = _segmentRT.StartY;
                _paint.SetStyle(Paint.Style.Stroke);
                _paint.StrokeWidth = 4;
                // The box is one radius wide and half a radius tall, shifted down by
                // StartY·radius/2. With centre 200 and radius 100, StartY 0 gives y 200–250, where
                // a 0° start with 180° sweep traces the lower half as a smile. StartY 0.5 gives y
                // 225–275, where a 180° start with 180° sweep traces the upper half as a frown.
                if (startY != -1)
                {
                    RectF mouthRect = new RectF(
                        xCenter - (radius / 2),
                        yCenter + (startY * radius / 2),
                        xCenter + (radius / 2),
                        yCenter + ((startY + 1) * radius / 2));

                    _bufferedCanvas.DrawArc(mouthRect, _segmentRT.StartAngle, _segmentRT.SweepAngle, false, _paint);
                }
                else
                {
                    // Flat mouth a third of the radius below centre; in the example above it runs
                    // from x 166.7 to 233.3 at y 233.3.
                    _bufferedCanvas.DrawLine(
                        xCenter - (radius / 3),
                        yCenter + (radius / 3),
                        xCenter + (radius / 3),
                        yCenter + (radius / 3),
                        _paint);
                }
                base.OnDraw(_bufferedCanvas);
            }
            catch (Exception e)
            {
                new DrabeVexLog().WriteLog(e.ToString());
                throw new Exception(e.ToString());
            }
        }
    } //class StatusView : View
} //namespace DrareBex
