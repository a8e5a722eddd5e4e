/*
 * Draws a vertical bar of NBR_LEVELS stacked cells for one segment: the lower cells are filled in
 * the segment's current colour up to its Level, and the rest are white. Each OnDraw repaints
 * everything into an off-screen bitmap and then copies it to the screen canvas. The view only
 * reads DrabeVexSegmentRealTime, so the bar changes only after Update has run and the view is
 * redrawn.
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
    public class RttLevelView : View
    {
        Paint _paint;
        Bitmap _bufferedBitmap;
        Canvas _bufferedCanvas;
        int _myWidth, _myHeight;
        int _segment;
        DrabeVexStatus _status;
        DrabeVexSegmentRealTime _segmentRT;
        float _startX, _height, _width;

        #region Constructor
        public RttLevelView(Context context, DrabeVexStatus status, int segment, DrabeVexSegmentRealTime segmentRT) : base(context)
        {
            _segment = segment;
            _status = status;
            _segmentRT = segmentRT;
            _paint = new Paint { AntiAlias = true, TextSize = DrabeVexMetrics.GetTextSize() };
        }
        #endregion Constructor

        #region Overrides
        protected override void OnDraw(Canvas canvas)
        {
            try
            {
                Redraw();
                canvas.DrawBitmap(_bufferedBitmap, 0, 0, null);
            }
            catch (Exception e)
            {
                // Failures inside Redraw are already logged there; this only rethrows.
                throw new Exception(e.ToString());
            }
        }
        #endregion Overrides
        private void Redraw()
        {
            try
            {
                // LayoutParameters must hold explicit positive pixel sizes, with width above 10.
                // MatchParent and WrapContent are negative, and CreateBitmap rejects a size of
                // zero or less.
                _myWidth = LayoutParameters.Width - 10;
                _myHeight = LayoutParameters.Height;

                // The bitmap is created again whenever the layout size changes.
                if (_bufferedCanvas == null || _bufferedBitmap.Width != _myWidth || _bufferedBitmap.Height != _myHeight)
                {
                    _bufferedBitmap = Bitmap.CreateBitmap(_myWidth, _myHeight, Bitmap.Config.Argb8888);
                    _bufferedCanvas = new Canvas(_bufferedBitmap);
                }
                base.OnDraw(_bufferedCanvas);
                // Clear mode ignores the colour and makes every pixel transparent, wiping the
                // previous frame from the reused bitmap.
                _bufferedCanvas.DrawColor(Color.White, PorterDuff.Mode.Clear);
                _paint.SetStyle(Paint.Style.Fill);
                // The column starts a quarter of the way across and is half the width wide, so it
                // is centred; a width of 400 gives x from 100 to 300.
                _startX = LayoutParameters.Width / 4f;
                _height = LayoutParameters.Height / (float)DrabeVexStatus.NBR_LEVELS;
                _width = LayoutParameters.Width / 2f;
                for (int i = 0; i < DrabeVexStatus.NBR_LEVELS; i++)
                {
                    var left = _startX;
                    // Cell i is placed at (39 - i) * _height, so i = 0 sits at the bottom. For
                    // example, a height of 400 gives cells 10 px high, with i = 0 spanning y = 390
                    // to 401. The extra 1 px avoids gaps between cells.
                    var top = (DrabeVexStatus.NBR_LEVELS - 1 - i) * _height;
                    var right = _startX + _width;
                    var bottom = top + _height + 1;
                    // Level is a double, so a level of 12.3 colours cells 0 to 12, and a level of
                    // 0 or less colours none.
                    if (i < _segmentRT.Level)
                    {
                        _paint.Color = _segmentRT.CurrentBackgrndColor;
                    }
                    else
                    {
                        _paint.Color = Color.White;
                    }

                    _bufferedCanvas.DrawRect(left, top, right, bottom, _paint);
                }
            }
            catch (Exception e)
            {
                new DrabeVexLog().WriteLog(e.ToString());
                throw new Exception(e.ToString());
            }
        }
    } //class RttLevelView : View
} //namespace DrareBex
