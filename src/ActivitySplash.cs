/*
 * Launcher activity shown with the splash theme in portrait. Each time it resumes, it starts a
 * background task that waits briefly and then opens MainActivity. NoHistory takes it off the back
 * stack once MainActivity covers it, and the back button is ignored so the hand-off can't be
 * cancelled. Failures are logged through DrabeVexLog and rethrown as a plain Exception carrying
 * the original text.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.OS;
using Android.Content;
using Android.Content.PM;

using DrareBex.DrabeVexData;

namespace DrareBex
{
    [Activity(Theme = "@style/MyTheme.Splash", NoHistory = true, MainLauncher = true, Icon = "@drawable/icon",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivitySplash : Activity
    {
        static readonly string TAG = "X:" + typeof(ActivitySplash).Name;

        #region Overrides
        public override void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState)
        {
            try
            {
                base.OnCreate(savedInstanceState, persistentState);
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

                // SimulateStartup runs on the thread pool so OnResume returns at once. Because it
                // is async void, this task ends at its first await, not when MainActivity is
                // started.
                Task startupWork = new Task(() => { SimulateStartup(); });
                startupWork.Start();
            }
            catch (Exception e)
            {
                new DrabeVexLog().WriteLog(e.ToString());
                throw new Exception(e.ToString());
            }
        }
        #endregion Overrides

        public override void OnBackPressed() { } //Prevent the back button from canceling the startup process

        private async void SimulateStartup() //Simulate a long loading process on app startup.
        {
            try
            {
                await Task.Delay(1);
                StartActivity(new Intent(Application.Context, typeof(MainActivity)));
            }
            catch (Exception e)
            {
                new DrabeVexLog().WriteLog(e.ToString());
                throw new Exception(e.ToString());
            }
        }
    }
}
