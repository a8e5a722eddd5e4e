/*
 * Builds a single-screen network monitor entirely in code and refreshes it once a second. OnCreate
 * stacks rows into _llContent in a fixed order: a title, a seven-column icon strip, then status
 * views, labels, values, averages and level views with one column per segment, and finally a
 * banner ad. A thread-pool timer calls CollectProcTimer, which copies the latest ping replies from
 * the current RespTimeCollector into per-segment lists, averages them, updates each segment's
 * DrabeVexSegmentRealTime and posts view changes back through RunOnUiThread. A connectivity
 * receiver, registered in OnResume and removed in OnPause, restarts the collector through
 * StopSession and StartSession. The timer thread and the UI thread share _respTimeCollector,
 * _arrSegmentsRT and the reply lists.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Net;
using Android.Webkit;
using Android.Views;

using Java.Util;

using DrareBex.DrabeVexData;
using DrareBex.DrabeVexNetwork;
using DrareBex.DrabeVexUserInterface;

using Android.Gms.Ads;



namespace DrareBex
{
	/// <summary>
	/// Portrait lock keeps the display width and height read once in OnCreate matching the screen,
	/// since the rows are never re-measured afterwards.
	/// </summary>
	[Activity(Icon = "@drawable/icon", ScreenOrientation = ScreenOrientation.Portrait)]

	public class MainActivity : Activity
	{
		const int _H_MARGIN = 10;
		const int _V_MARGIN = 5;
		const int _NBR_ICON = 7;
		const int _ICON_FONT_SIZE = 14;
		const int _STATUS_HEIGHT_RATIO = 8;
		const int _LEVELS_HEIGHT_RATIO = 4;
		const int _TITLE_FONTSIZE = 24;
		const int _TEXT_FONTSIZE = 18;

		/// <summary>
		/// Per-segment arrays: index i is the segment number used by every Update method, so each
		/// must stay sized by DrabeVexStatus.NBR_SEGMENTS.
		/// </summary>
		private TextView[] _tvLabels = new TextView[DrabeVexStatus.NBR_SEGMENTS];
		private TextView[] _tvValues = new TextView[DrabeVexStatus.NBR_SEGMENTS];
		private TextView[] _tvAverages = new TextView[DrabeVexStatus.NBR_SEGMENTS];
		private string[] _segmentsTitles = new string[DrabeVexStatus.NBR_SEGMENTS];

		private StatusView[] _statusViews = new StatusView[DrabeVexStatus.NBR_SEGMENTS];
		/// <summary>
		/// These canvases have no bitmap attached; on every refresh the matching view's Draw is
		/// called against its own canvas from the UI thread.
		/// </summary>
		private Canvas[] _statusCanvas = new Canvas[DrabeVexStatus.NBR_SEGMENTS];

		LinearLayout _llContent;
		LinearLayout _llAd;

		private RttLevelView[] _rttLevelViews = new RttLevelView[DrabeVexStatus.NBR_SEGMENTS];
		private Canvas[] _rttLevelCanvas = new Canvas[DrabeVexStatus.NBR_SEGMENTS];

		/// <summary>
		/// Seven columns built by DisplayIcons; odd indices are the arrows between icons, and
		/// segment s tints the arrow at index 2 * s + 1.
		/// </summary>
		private LinearLayout[] _arrIcons;
		/// <summary>
		/// Index into every DrabeVexLang array, chosen once by GetLanguage.
		/// </summary>
		private int _lang;
		/// <summary>
		/// Used both as the delay before the first timer tick and as the period between ticks, in
		/// milliseconds.
		/// </summary>
		const int _REFRESH_PERIOD = 1000;
		/// <summary>
		/// Round-trip time in milliseconds that GetAverage substitutes for a timed-out reply.
		/// </summary>
		const int _STANDARD_PING_TIMEOUT = 1000;
		/// <summary>
		/// Replaced on each tick by the collector's list; ProcessCollect then sorts its replies
		/// into _arrSegmentReply by DestType.
		/// </summary>
		private List<DrabeVexPingReply> _listReply = new List<DrabeVexPingReply>();
		private List<DrabeVexPingReply>[] _arrSegmentReply = new List<DrabeVexPingReply>[DrabeVexStatus.NBR_SEGMENTS];
		/// <summary>
		/// Per-segment state whose status text and colors the update methods copy into the views;
		/// the status and level views receive these same instances at construction.
		/// </summary>
		private DrabeVexSegmentRealTime[] _arrSegmentsRT = new DrabeVexSegmentRealTime[DrabeVexStatus.NBR_SEGMENTS];

		/// <summary>
		/// Null while no session runs; written by StartSession and StopSession and read from the
		/// timer thread in ProcessCollect.
		/// </summary>
		RespTimeCollector _respTimeCollector;
		DrabeVexStatus _status;
		// Event synchronization
		System.Threading.ManualResetEventSlim _manualThreadEvent;

		/// <summary>
		/// A new receiver is created on each OnResume and disposed on each OnPause, so those two
		/// calls must stay paired.
		/// </summary>
		NetworkStatus _broadcastReceiver;

		private System.Threading.Timer _timer;

		protected override void OnCreate(Bundle bundle)
		{
			try
			{
				base.OnCreate(bundle);

				// Set our view from the "main" layout resource
				SetContentView(Resource.Layout.Main);

				// Must run before any Display call, since each of them indexes DrabeVexLang arrays
				// with _lang.
				_lang = GetLanguage();

				// Status init
				_status = new DrabeVexStatus(_lang);

				ActionBar.SetBackgroundDrawable(new ColorDrawable(DrabeVexColors.GreenMenu));
				Title = DrabeVexLang.AppName[_lang];

				FrameLayout layoutRoot = Window.DecorView.FindViewById<FrameLayout>(Android.Resource.Id.Content);

				_llContent = new LinearLayout(this);
				_llAd = new LinearLayout(this);

				// _llContent and _llAd are handed over before being filled. The Display* calls and
				// StartAdMob add their rows into them afterwards, in screen order.
				new DrabeVexCommonViews(this, layoutRoot, _llContent, _llAd);

				// The order of these calls is the top-to-bottom order of the rows. DisplayViews
				// must come before DisplayLevels because it creates the _arrSegmentsRT entries
				// that the level views are handed.
				DisplayTitle();

				DisplayIcons();

				DisplayViews();

				DisplayLabels();

				DisplayValues();

				DisplayAverages();

				DisplayLevels();

				_manualThreadEvent = new System.Threading.ManualResetEventSlim(false);

				TimeSpan interval = new TimeSpan(0, 0, 0, 0, _REFRESH_PERIOD);
				TimeSpan period = new TimeSpan(0, 0, 0, 0, _REFRESH_PERIOD);
				// The callback runs on a thread-pool thread, not the UI thread. The first tick
				// waits one full period, while the reply lists that ProcessCollect and GetAverage
				// need are created just below.
				_timer = new System.Threading.Timer(new System.Threading.TimerCallback(CollectProcTimer), null, interval, period);

				// Init reply lists
				for (int i = 0; i < DrabeVexStatus.NBR_SEGMENTS; i++)
				{
					_arrSegmentReply[i] = new List<DrabeVexPingReply>();
				}

				// Created last, so _mAdView is still null if anything earlier throws; the
				// lifecycle methods check for null before using it.
				StartAdMob();

			}
			catch (Exception e)
			{
				// As in every handler of this class, the error is logged and rethrown as a plain
				// Exception holding the full text, so callers cannot catch it by its original
				// type.
				new DrabeVexLog().WriteLog(e.ToString());
				throw new Exception(e.ToString());
			}
		}

		protected override void OnStart()
		{
			try
			{
				base.OnStart();
			}
			catch (Exception e)
			{
				new DrabeVexLog().WriteLog(e.ToString());
				throw new Exception(e.ToString());
			}
		}

		protected override void OnRestart()
		{
			try
			{
				base.OnRestart();
			}
			catch (Exception e)
			{
				new DrabeVexLog().WriteLog(e.ToString());
				throw new Exception(e.ToString());
			}
		}

		protected override void OnResume()
		{
			try
			{
				base.OnResume();

				// Sessions start only from OnNetworkStatusChanged, so collection depends on this
				// receiver raising ConnectionStatusChanged.
				_broadcastReceiver = new NetworkStatus();
				_broadcastReceiver.ConnectionStatusChanged += OnNetworkStatusChanged;
				Android.App.Application.Context.RegisterReceiver(_broadcastReceiver, new IntentFilter("android.net.conn.CONNECTIVITY_CHANGE"));

				_manualThreadEvent.Set();

				if (_mAdView != null)
				{
					_mAdView.Resume();
				}
			}
			catch (Exception e)
			{
				new DrabeVexLog().WriteLog(e.ToString());
				throw new Exception(e.ToString());
			}
		}

		protected override void OnPause()
		{
			try
			{
				_manualThreadEvent.Reset();

				// Unregistering needs the instance registered in OnResume; nulling the field
				// leaves the next OnResume to build a fresh one.
				Android.App.Application.Context.UnregisterReceiver(_broadcastReceiver);
				_broadcastReceiver.Dispose();
				_broadcastReceiver = null;

				if (_mAdView != null)
				{
					_mAdView.Pause();
				}

				base.OnPause();
			}
			catch (Exception e)
			{
				new DrabeVexLog().WriteLog(e.ToString());
				throw new Exception(e.ToString());
			}
		}

		protected override void OnStop()
		{
			try
			{
				base.OnStop();
			}
			catch (Exception e)
			{
				new DrabeVexLog().WriteLog(e.ToString());
				throw new Exception(e.ToString());
			}

		}

		protected override void OnDestroy()
		{
			try
			{
				if (_mAdView != null)
				{
					_mAdView.Destroy();
				}

				// StopSession then stops any running collector, which is the only teardown of what
				// StartSession began.
				_timer.Dispose();
				StopSession();

				base.OnDestroy();
			}
			catch (Exception e)
			{
				new DrabeVexLog().WriteLog(e.ToString());
				throw new Exception(e.ToString());
			}

		}

		// UI DISPLAY
		private void DisplayTitle()
		{
			try
			{
				TextView tvTitle = new TextView(this)
				{
					Text = DrabeVexLang.AppTitle[_lang],
					TextSize = _TITLE_FONTSIZE,
					LayoutParameters = new LinearLayout.LayoutParams(
						LinearLayout.LayoutParams.MatchParent,
						LinearLayout.LayoutParams.WrapContent)
					{
						Gravity = GravityFlags.Center,
						Weight = 1,
						TopMargin = _V_MARGIN
					},
					Gravity = GravityFlags.Center
				};
				tvTitle.SetBackgroundColor(DrabeVexColors.WhiteBackLayout);
				tvTitle.SetTextColor(DrabeVexColors.RedText);
				_llContent.AddView(tvTitle);
			}
			catch (Exception e)
			{
				throw new Exception(e.ToString());
			}
		}

		private void DisplayWebView()
		{
		}

		private void DisplayIcons()
		{
			try
			{
				LinearLayout iconLayouts = new LinearLayout(this)
				{
					Orientation = Orientation.Horizontal,
					LayoutParameters = new LinearLayout.LayoutParams(
						ViewGroup.LayoutParams.MatchParent,
						ViewGroup.LayoutParams.WrapContent)
					{
						Gravity = GravityFlags.Center
					}
				};

				iconLayouts.SetBackgroundColor(DrabeVexColors.BlueCurve);
				(iconLayouts.LayoutParameters as LinearLayout.LayoutParams).SetMargins(0, _V_MARGIN, 0, _V_MARGIN);

				// Texts and drawables pair by index: device, arrow, router, arrow, operator,
				// arrow, web. The label under arrow 1 and the router label are rewritten later by
				// UpdateNetworkDisplayChange.
				string[] iconTexts = new string[_NBR_ICON] {
					DrabeVexLang.IconDevice[_lang],
					DrabeVexLang.IconMobile[_lang],
					DrabeVexLang.IconRouter[_lang],
					DrabeVexLang.IconLink[_lang],
					DrabeVexLang.IconOperator[_lang],
					DrabeVexLang.IconWeb[_lang],
					DrabeVexLang.IconWww[_lang]
				};

				Drawable[] bitmaps = new Drawable[_NBR_ICON] {
					Android.Support.V4.Content.Res.ResourcesCompat.GetDrawable(Resources, Resource.Drawable.icon_device, null),
					Android.Support.V4.Content.Res.ResourcesCompat.GetDrawable(Resources, Resource.Drawable.icon_arrow, null),
					Android.Support.V4.Content.Res.ResourcesCompat.GetDrawable(Resources, Resource.Drawable.icon_router, null),
					Android.Support.V4.Content.Res.ResourcesCompat.GetDrawable(Resources, Resource.Drawable.icon_arrow, null),
					Android.Support.V4.Content.Res.ResourcesCompat.GetDrawable(Resources, Resource.Drawable.icon_operator, null),
					Android.Support.V4.Content.Res.ResourcesCompat.GetDrawable(Resources, Resource.Drawable.icon_arrow, null),
					Android.Support.V4.Content.Res.ResourcesCompat.GetDrawable(Resources, Resource.Drawable.icon_web, null)
				};

				LinearLayout.LayoutParams[] textParams = new LinearLayout.LayoutParams[_NBR_ICON];
				// One params object is shared by all seven images.
				LinearLayout.LayoutParams imageParams = new LinearLayout.LayoutParams(
						ViewGroup.LayoutParams.MatchParent,
						ViewGroup.LayoutParams.WrapContent);
				imageParams.SetMargins(0, 0, 0, 0);
				imageParams.Weight = 1;
				imageParams.Gravity = GravityFlags.Center;


				_arrIcons = new LinearLayout[_NBR_ICON];
				for (int i = 0; i < _NBR_ICON; i++)
				{
					_arrIcons[i] = new LinearLayout(this)
					{
						Orientation = Orientation.Vertical
					};

					DrabeVexTextView textView = new DrabeVexTextView(this, null, DrabeVexColors.BlueCurve, DrabeVexColors.WhiteBackText, iconTexts[i])
					{
						TextSize = _ICON_FONT_SIZE,
						Gravity = GravityFlags.Center
					};

					textView.SetTextColor(DrabeVexColors.WhiteText);
					textView.SetBackgroundColor(DrabeVexColors.BlueCurve);

					// Icon and arrow
					Android.Widget.ImageView imageView = new ImageView(this)
					{
						LayoutParameters = imageParams
					};

					imageView.SetImageDrawable(bitmaps[i]);
					imageView.SetBackgroundColor(DrabeVexColors.BlueCurve);

					// Blank companion label with the same params as the real one, so the image
					// stays in the middle of each column whichever side the text is on.
					DrabeVexTextView tv = new DrabeVexTextView(this, null, DrabeVexColors.BlueCurve, DrabeVexColors.WhiteBackText, "");
					tv.SetTextColor(DrabeVexColors.WhiteText);
					tv.SetBackgroundColor(DrabeVexColors.BlueCurve);

					// Sum of every label's measured width; it comes out the same on each pass.
					// availWidth splits the leftover screen width evenly, so each column gets its
					// own text width plus an equal share. Example: a 1080 px screen and 700 px of
					// text give 54 px, so a column with a 120 px label is 174 px wide; the share
					// turns negative when the labels are wider than the screen.
					int totalWidth = 0;
					for (int l = 0; l < _NBR_ICON; l++)
					{
						totalWidth += textView.GetWidth(iconTexts[l]);
					}

					int availWidth = (this.Resources.DisplayMetrics.WidthPixels - totalWidth) / _NBR_ICON;

					textParams[i] = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
					{
						Width = textView.GetWidth(iconTexts[i]) + availWidth,
						Gravity = GravityFlags.Center
					};

					textView.LayoutParameters = textParams[i];
					tv.LayoutParameters = textParams[i];

					// Icon columns (even) put the text above the image, arrow columns (odd) below
					// it. Either way child 1 is the image, while the label is child 0 of an icon
					// column and child 2 of an arrow column, the positions UpdateIcon and
					// UpdateNetworkDisplayChange rely on.
					if (i % 2 == 0)
					{
						_arrIcons[i].AddView(textView);
						imageView.SetColorFilter(DrabeVexColors.WhiteText);
						_arrIcons[i].AddView(imageView);
						_arrIcons[i].AddView(tv);
					}
					else
					{
						_arrIcons[i].AddView(tv);
						imageView.SetColorFilter(DrabeVexColors.WhiteText);
						_arrIcons[i].AddView(imageView);
						_arrIcons[i].AddView(textView);
					}

					iconLayouts.AddView(_arrIcons[i]);
				}

				_llContent.AddView(iconLayouts);
			}
			catch (Exception e)
			{
				new DrabeVexLog().WriteLog(e.ToString());
				throw new Exception(e.ToString());
			}
		}

		private void DisplayViews()
		{
			try
			{
				LinearLayout viewLayouts = new LinearLayout(this)
				{
					Orientation = Orientation.Horizontal
				};
				viewLayouts.SetBackgroundColor(DrabeVexColors.BlueCurve);

				// Each status view is one eighth of the screen height tall, so 1920 px gives 240
				// px, and one screen-width share wide. The same params object is shared by every
				// view in the row.
				LinearLayout.LayoutParams viewParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
				{
					Height = Resources.DisplayMetrics.HeightPixels / _STATUS_HEIGHT_RATIO,
					Width = Resources.DisplayMetrics.WidthPixels / DrabeVexStatus.NBR_SEGMENTS,
					Gravity = GravityFlags.Center,
					Weight = 1
				};

				_status.DisplayStatusViews = true;

				for (int i = 0; i < DrabeVexStatus.NBR_SEGMENTS; i++)
				{
					// The segment state is created here rather than in OnCreate and starts in the
					// Update(true, 0) reset state, the same state used whenever a segment has no
					// measurement.
					_arrSegmentsRT[i] = new DrabeVexSegmentRealTime(_lang);
					_arrSegmentsRT[i].Update(true, 0);

					_statusViews[i] = new StatusView(Android.App.Application.Context, _status, i, _arrSegmentsRT[i])
					{
						LayoutParameters = viewParams
					};
					_statusCanvas[i] = new Canvas();
					_statusViews[i].Draw(_statusCanvas[i]);
					viewLayouts.AddView(_statusViews[i]);
				}
				_llContent.AddView(viewLayouts);
			}
			catch (Exception e)
			{
				throw new Exception(e.ToString());
			}
		}

		private void DisplayLabels()
		{
			try
			{
				LinearLayout tvLayouts = new LinearLayout(this)
				{
					Orientation = Orientation.Horizontal
				};

				// Titles are written for indices 0 to 2, the segments that UpdateWiFiOn,
				// UpdateMobileOn and UpdateWirelessOff handle.
				_segmentsTitles[0] = DrabeVexLang.WiFi[_lang];
				_segmentsTitles[1] = DrabeVexLang.Link[_lang];
				_segmentsTitles[2] = DrabeVexLang.Web[_lang];

				for (int i = 0; i < DrabeVexStatus.NBR_SEGMENTS; i++)
				{
					_tvLabels[i] = new TextView(this)
					{
						Text = DrabeVexLang.Connection[_lang] + "\n" + _segmentsTitles[i],
						TextSize = _TEXT_FONTSIZE,
						LayoutParameters = new LinearLayout.LayoutParams(
							LinearLayout.LayoutParams.MatchParent,
							LinearLayout.LayoutParams.WrapContent)
						{
							Gravity = GravityFlags.Center,
							Weight = 1
						},
						Gravity = GravityFlags.Center
					};
					_tvLabels[i].SetBackgroundColor(DrabeVexColors.WhiteBackText);
					_tvLabels[i].SetTextColor(DrabeVexColors.BlueText);
					tvLayouts.AddView(_tvLabels[i]);
				}
				_llContent.AddView(tvLayouts);
			}
			catch (Exception e)
			{
				throw new Exception(e.ToString());
			}
		}

		private void DisplayValues()
		{
			try
			{
				LinearLayout tvLayouts = new LinearLayout(this)
				{
					Orientation = Orientation.Horizontal
				};

				tvLayouts.SetBackgroundColor(DrabeVexColors.WhiteBackLayout);

				for (int i = 0; i < DrabeVexStatus.NBR_SEGMENTS; i++)
				{
					// Stays empty until UpdateValue copies the segment's StrStatus and colors in.
					_tvValues[i] = new TextView(this)
					{
						Text = "",
						TextSize = _TEXT_FONTSIZE,
						LayoutParameters = new LinearLayout.LayoutParams(
							LinearLayout.LayoutParams.MatchParent,
							LinearLayout.LayoutParams.WrapContent)
						{
							Gravity = GravityFlags.Center,
							Weight = 1
						},
						Gravity = GravityFlags.Center
					};
					_tvValues[i].SetBackgroundColor(DrabeVexColors.WhiteBackLayout);
					_tvValues[i].SetTextColor(DrabeVexColors.BlueText);
					tvLayouts.AddView(_tvValues[i]);
				}

				_llContent.AddView(tvLayouts);
			}
			catch (Exception e)
			{
				throw new Exception(e.ToString());
			}
		}

		private void DisplayAverages()
		{
			try
			{
				LinearLayout tvLayouts = new LinearLayout(this)
				{
					Orientation = Orientation.Horizontal
				};

				tvLayouts.SetBackgroundColor(DrabeVexColors.WhiteBackLayout);

				for (int i = 0; i < DrabeVexStatus.NBR_SEGMENTS; i++)
				{
					// Filled by UpdateAverage with the rounded mean, or emptied when the mean is
					// 0.
					_tvAverages[i] = new TextView(this)
					{
						Text = "",
						TextSize = _TEXT_FONTSIZE,
						LayoutParameters = new LinearLayout.LayoutParams(
							LinearLayout.LayoutParams.MatchParent,
							LinearLayout.LayoutParams.WrapContent)
						{
							Gravity = GravityFlags.Center,
							Weight = 1
						},
						Gravity = GravityFlags.Center
					};
					_tvAverages[i].SetBackgroundColor(DrabeVexColors.WhiteBackLayout);
					_tvAverages[i].SetTextColor(DrabeVexColors.BlueText);
					tvLayouts.AddView(_tvAverages[i]);
				}

				_llContent.AddView(tvLayouts);
			}
			catch (Exception e)
			{
				throw new Exception(e.ToString());
			}
		}
		private void DisplayLevels()
		{
			try
			{
				LinearLayout levelLayouts = new LinearLayout(this)
				{
					Orientation = Orientation.Horizontal
				};

				levelLayouts.SetBackgroundColor(DrabeVexColors.BlueCurve);

				// Level views are a quarter of the screen height, twice the status row; 1920 px
				// gives 480 px.
				LinearLayout.LayoutParams levelParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
				{
					Height = Resources.DisplayMetrics.HeightPixels / _LEVELS_HEIGHT_RATIO,
					Width = Resources.DisplayMetrics.WidthPixels / DrabeVexStatus.NBR_SEGMENTS,
					Gravity = GravityFlags.Center,
					Weight = 1
				};

				for (int i = 0; i < DrabeVexStatus.NBR_SEGMENTS; i++)
				{
					// Each level view gets the DrabeVexSegmentRealTime instance made in
					// DisplayViews, so the status and level views of a segment read the same
					// state.
					_rttLevelViews[i] = new RttLevelView(Android.App.Application.Context, _status, i, _arrSegmentsRT[i])
					{
						LayoutParameters = levelParams
					};
					_rttLevelCanvas[i] = new Canvas();
					_rttLevelViews[i].Draw(_rttLevelCanvas[i]);
					levelLayouts.AddView(_rttLevelViews[i]);
				}
				_llContent.AddView(levelLayouts);
			}
			catch (Exception e)
			{
				throw new Exception(e.ToString());
			}
		}

		/// <summary>
		/// Runs on the timer thread each period. Replies are gathered first, then exactly one of
		/// three update paths runs; Wi-Fi takes precedence when both Wi-Fi and mobile report
		/// connected.
		/// </summary>
		protected void CollectProcTimer(Object state)
		{
			try
			{
				ProcessCollect();

				if (_status.IsWiFiConnected())
				{
					UpdateWiFiOn();
				}
				else if (_status.IsMobileConnected())
				{
					UpdateMobileOn();
				}
				else
				{
					UpdateWirelessOff();
				}

			}
			catch (Exception e)
			{
				new DrabeVexLog().WriteLog(e.ToString());
				throw new Exception(e.ToString());
			}
		}


		private void ProcessCollect()
		{
			try
			{
				_listReply.Clear();
				// The UI thread may drop the collector meanwhile, so the field is read once.
				RespTimeCollector respTimeCollector = _respTimeCollector;
				if (respTimeCollector != null)
				{
					_listReply = respTimeCollector.ReadCollect();

					// When no new replies arrived, the per-segment lists are left as they are, so
					// the previous tick's averages are shown again rather than dropping to zero.
					if (_listReply.Count > 0)
					{
						for (int i = 0; i < DrabeVexStatus.NBR_SEGMENTS; i++)
						{
							_arrSegmentReply[i].Clear();
						}

						foreach (DrabeVexPingReply r in _listReply)
						{
							// DestType is used directly as the segment index and must lie between
							// 0 and NBR_SEGMENTS - 1.
							_arrSegmentReply[r.DestType].Add(r);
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

		private void StopCollect()
		{
			try
			{
				_status.DisplayStatusViews = true;
				_timer.Dispose();
				_timer = null;
				_respTimeCollector.StopCollect();
				_respTimeCollector = null;
			}
			catch (Exception e)
			{
				new DrabeVexLog().WriteLog(e.ToString());
				throw new Exception(e.ToString());
			}
		}

		private void UpdateWiFiOn()
		{
			try
			{
				// Segment 0 is measured only on Wi-Fi; the mobile and offline paths force it into
				// the reset state.
				double avg = GetAverage(0);
				_arrSegmentsRT[0].Update(false, avg);
				UpdateDisplay(0, avg);

				avg = GetAverage(1);
				// With no WAN gateway address the link segment is put in the reset state, yet its
				// average still goes to UpdateDisplay, so its label color and average text follow
				// the measured value.
				if (_status.WanGatewayIpAddress == "")
				{
					_arrSegmentsRT[1].Update(true, 0);
				}
				else
				{
					_arrSegmentsRT[1].Update(false, avg);
				}
				UpdateDisplay(1, avg);

				avg = GetAverage(2);
				_arrSegmentsRT[2].Update(false, avg);
				UpdateDisplay(2, avg);
			}
			catch (Exception e)
			{
				new DrabeVexLog().WriteLog(e.ToString());
				throw new Exception(e.ToString());
			}
		}

		private void UpdateMobileOn()
		{
			try
			{
				// On mobile data the local segment is not measured, so it is reset and displayed
				// with a mean of 0.
				_arrSegmentsRT[0].Update(true, 0);
				UpdateDisplay(0, 0);

				double avg = GetAverage(1);
				if (_status.WanGatewayIpAddress == "")
				{
					_arrSegmentsRT[1].Update(true, 0);
				}
				else
				{
					_arrSegmentsRT[1].Update(false, avg);
				}
				UpdateDisplay(1, avg);

				avg = GetAverage(2);
				_arrSegmentsRT[2].Update(false, avg);
				UpdateDisplay(2, avg);
			}
			catch (Exception e)
			{
				new DrabeVexLog().WriteLog(e.ToString());
				throw new Exception(e.ToString());
			}
		}

		private void UpdateWirelessOff()
		{
			try
			{
				// Every segment is reset and displayed with 0, which greys the labels and empties
				// the averages.
				_arrSegmentsRT[0].Update(true, 0);
				UpdateDisplay(0, 0);

				_arrSegmentsRT[1].Update(true, 0);
				UpdateDisplay(1, 0);

				_arrSegmentsRT[2].Update(true, 0);
				UpdateDisplay(2, 0);
			}
			catch (Exception e)
			{
				new DrabeVexLog().WriteLog(e.ToString());
				throw new Exception(e.ToString());
			}
		}

		/// <summary>
		/// Returns the mean round-trip time of the segment's replies from the last nonempty
		/// collection, or 0 when none succeeded. Replies are changed in place: values from 0 up to
		/// 1 become 1, so sub-millisecond replies still count as success, and negative timeouts
		/// become _STANDARD_PING_TIMEOUT once any reply succeeded. Example: 0.4, 20 and -1 become
		/// 1, 20 and 1000, averaging 340.33. An empty list or all timeouts return 0, which also
		/// avoids a division by zero.
		/// </summary>
		private double GetAverage(int segment)
		{
			try
			{
				double avg = 0;
				bool bRttOk = false;

				foreach (DrabeVexPingReply r in _arrSegmentReply[segment])
				{
					if ((r.Rtt >= 0) && (r.Rtt < 1))
					{
						r.Rtt = 1;
					}

					if (r.Rtt > 0)
					{
						bRttOk = true;
					}
				}
				if (bRttOk)
				{
					foreach (DrabeVexPingReply r in _arrSegmentReply[segment])
					{

						// If timeout, the retrieved Rtt is -1 => count it as the standard timeout
						if ((bRttOk) && (r.Rtt < 0))
						{
							r.Rtt = _STANDARD_PING_TIMEOUT;
						}

						avg = avg + r.Rtt;
					}
					avg = avg / _arrSegmentReply[segment].Count;

				}
				else
				{
					avg = 0;
				}

				return avg;
			}
			catch (Exception e)
			{
				new DrabeVexLog().WriteLog(e.ToString());
				throw new Exception(e.ToString());
			}
		}

		/// <summary>
		/// Each step queues its own RunOnUiThread action, so the view changes reach the UI thread
		/// in this order after the timer thread has moved on.
		/// </summary>
		private void UpdateDisplay(int segment, double avg)
		{
			try
			{
				UpdateIcon(segment, avg);

				UpdateView(segment);

				UpdateLabel(segment, avg);

				UpdateValue(segment);

				UpdateAverage(segment, avg);

				UpdateLevel(segment);
			}
			catch (Exception e)
			{
				new DrabeVexLog().WriteLog(e.ToString());
				throw new Exception(e.ToString());
			}
		}

		private void UpdateIcon(int segment, double avg)
		{
			try
			{
				RunOnUiThread(() =>
				{
					// A mean above 0 is the only test for a connected segment, here and in
					// UpdateLabel and UpdateAverage.
					if (avg > 0)
					{
						_status.IsSegmentConnected[segment] = true;
					}
					else
					{
						_status.IsSegmentConnected[segment] = false;
					}
					// 2 x segment + 1 is the arrow layout of the segment
					// 1 because the second child is the image
					Color icoColor = _arrSegmentsRT[segment].CurrentBackgrndColor;
					if (icoColor == DrabeVexColors.GreenRtt)
					{
						icoColor = DrabeVexColors.GreenCurve;
					}

					(_arrIcons[2 * segment + 1].GetChildAt(1) as ImageView).SetColorFilter(icoColor);

					// On mobile data the first arrow is always tinted green, overriding the reset
					// color segment 0 has just set on that same arrow.
					if (_status.IsMobileConnected())
					{
						(_arrIcons[1].GetChildAt(1) as ImageView).SetColorFilter(DrabeVexColors.GreenCurve);
					}

					_rttLevelViews[segment].Draw(_rttLevelCanvas[segment]);
				});

			}
			catch (Exception e)
			{
				new DrabeVexLog().WriteLog(e.ToString());
				throw new Exception(e.ToString());
			}
		}
		private void UpdateView(int segment)
		{
			try
			{
				RunOnUiThread(() =>
				{
					_statusViews[segment].Draw(_statusCanvas[segment]);
				});

			}
			catch (Exception e)
			{
				new DrabeVexLog().WriteLog(e.ToString());
				throw new Exception(e.ToString());
			}
		}

		private void UpdateLabel(int segment, double avg)
		{
			try
			{
				RunOnUiThread(() =>
				{
					if (avg > 0)
					{
						_tvLabels[segment].SetTextColor(DrabeVexColors.BlueText);
					}
					else
					{
						_tvLabels[segment].SetTextColor(DrabeVexColors.Gray);
					}
				});

			}
			catch (Exception e)
			{
				new DrabeVexLog().WriteLog(e.ToString());
				throw new Exception(e.ToString());
			}
		}

		private void UpdateValue(int segment)
		{
			try
			{
				RunOnUiThread(() =>
				{
					_tvValues[segment].Text = _arrSegmentsRT[segment].StrStatus;
					_tvValues[segment].SetBackgroundColor(_arrSegmentsRT[segment].CurrentBackgrndColor);
					_tvValues[segment].SetTextColor(_arrSegmentsRT[segment].CurrentForegrndColor);
				});

			}
			catch (Exception e)
			{
				new DrabeVexLog().WriteLog(e.ToString());
				throw new Exception(e.ToString());
			}
		}

		private void UpdateAverage(int segment, double avg)
		{
			try
			{
				RunOnUiThread(() =>
				{
					if (avg > 0)
					{
						// The format rounds to whole milliseconds, so 340.33 displays as 340 ms.
						_tvAverages[segment].Text = avg.ToString("0 ms");
					}
					else
					{
						_tvAverages[segment].Text = "";
					}

				});

			}
			catch (Exception e)
			{
				new DrabeVexLog().WriteLog(e.ToString());
				throw new Exception(e.ToString());
			}
		}

		private void UpdateLevel(int segment)
		{
			try
			{
				RunOnUiThread(() =>
				{
					_rttLevelViews[segment].Draw(_rttLevelCanvas[segment]);
				});

			}
			catch (Exception e)
			{
				new DrabeVexLog().WriteLog(e.ToString());
				throw new Exception(e.ToString());
			}
		}

		private void OnNetworkStatusChanged(object sender, EventArgs e)
		{
			try
			{
				// The old collector is always stopped before StartSession may create a new one.
				StopSession();

				StartSession();
			}
			catch (Exception f)
			{
				new DrabeVexLog().WriteLog(f.ToString());
				throw new Exception(f.ToString());
			}
		}

		private void StartSession()
		{
			try
			{
				// With neither connection up no collector is created, _respTimeCollector stays
				// null and ProcessCollect leaves the reply lists untouched.
				if (_status.IsWiFiConnected() || _status.IsMobileConnected())
				{
					_status.GetLinkIpAddress();

					_respTimeCollector = new RespTimeCollector(_status);
					_respTimeCollector.StartCollect();

					UpdateNetworkDisplayChange();
				}
			}
			catch (Exception e)
			{
				new DrabeVexLog().WriteLog(e.ToString());
				throw new Exception(e.ToString());
			}
		}

		private void StopSession()
		{
			try
			{
				if (_respTimeCollector != null)
				{
					_respTimeCollector.StopCollect();
					_respTimeCollector = null;
				}
			}
			catch (Exception e)
			{
				new DrabeVexLog().WriteLog(e.ToString());
				throw new Exception(e.ToString());
			}
		}

		private void UpdateNetworkDisplayChange()
		{
			try
			{
				RunOnUiThread(() =>
				{
					// Child 2 of column 1 is the label under the first arrow and child 0 of column
					// 2 is the router column's label, as laid out by DisplayIcons.
					if (_status.IsWiFiConnected())
					{
						(_arrIcons[1].GetChildAt(2) as TextView).Text = DrabeVexLang.IconPrivNet[_lang];
						(_arrIcons[2].GetChildAt(0) as TextView).Text = DrabeVexLang.IconRouter[_lang];
					}
					else if (_status.IsMobileConnected())
					{
						(_arrIcons[1].GetChildAt(2) as TextView).Text = DrabeVexLang.IconMobile[_lang];
						(_arrIcons[2].GetChildAt(0) as TextView).Text = DrabeVexLang.IconStation[_lang];

						_arrSegmentsRT[0].Update(true, 0);
					}
					else
					{
						(_arrIcons[1].GetChildAt(2) as TextView).Text = DrabeVexLang.IconPrivNet[_lang];
						(_arrIcons[2].GetChildAt(0) as TextView).Text = DrabeVexLang.IconRouter[_lang];

						for (int i = 0; i < DrabeVexStatus.NBR_SEGMENTS; i++)
						{
							_arrSegmentsRT[i].Update(true, 0);
						}
					}
				});

				// After the label renames, every segment is put back in the reset state and
				// redrawn with a mean of 0 until the next timer tick measures again.
				_arrSegmentsRT[0].Update(true, 0);
				_arrSegmentsRT[1].Update(true, 0);
				_arrSegmentsRT[2].Update(true, 0);

				UpdateDisplay(0, 0);
				UpdateDisplay(1, 0);
				UpdateDisplay(2, 0);
			}
			catch (Exception e)
			{
				new DrabeVexLog().WriteLog(e.ToString());
				throw new Exception(e.ToString());
			}
		}

		public override void OnBackPressed()
		{
			try
			{
				// The task goes to the background instead of the activity finishing, so OnDestroy
				// is not reached here and the timer keeps its schedule.
				MoveTaskToBack(true);
			}
			catch (Exception e)
			{
				new DrabeVexLog().WriteLog(e.ToString());
				throw new Exception(e.ToString());
			}
		}
		/// <summary>
		/// The returned index selects the entry in each DrabeVexLang array: 0 English, 1 French, 2
		/// German, 3 Spanish, 4 Portuguese. Any other language falls back to English.
		/// </summary>
		public int GetLanguage()
		{
			try
			{
				//Get the general language
				switch (Locale.Default.Language)
				{
					// Only the language part of the default locale is compared, so regional
					// variants such as fr-CA also map to French.
					case "en":       // English
						return 0;
					case "fr":       // French
						return 1;
					case "de":       // German
						return 2;
					case "es":       // Spanish
						return 3;
					case "pt":       // Portuguese
						return 4;
					default:
						return 0;
				}
			}
			catch (Exception e)
			{
				new DrabeVexLog().WriteLog(e.ToString());
				throw new Exception(e.ToString());
			}
		}

		protected AdView _mAdView;

		/// <summary>
		/// Passes ad-opened events on to the base AdListener, logging and rethrowing any error like
		/// the rest of the class.
		/// </summary>
		class BannerAdListener : AdListener
		{
			private MainActivity _mainActivity;

			public BannerAdListener(MainActivity mainActivity)
			{
				_mainActivity = mainActivity;
			}

			public override void OnAdOpened()
			{
				try
				{
					base.OnAdOpened();
				}
				catch (Exception e)
				{
					new DrabeVexLog().WriteLog(e.ToString());
					throw new Exception(e.ToString());
				}
			}
		}

		private void StartAdMob()
		{
			try
			{
				// A standard banner is built here and placed in _llAd, the layout handed to
				// DrabeVexCommonViews in OnCreate.
				_mAdView = new AdView(this)
				{
					AdSize = AdSize.Banner,
					AdUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX",
					AdListener = new BannerAdListener(this)
				};

				_llAd.AddView(_mAdView);

				// A default request with no extra options is sent; the ad loads asynchronously
				// after OnCreate returns.
				AdRequest adRequest = new AdRequest.Builder().Build();
				_mAdView.LoadAd(adRequest);
			}
			catch (Exception e)
			{
				new DrabeVexLog().WriteLog(e.ToString());
				throw new Exception(e.ToString());
			}
		}
	}
}
