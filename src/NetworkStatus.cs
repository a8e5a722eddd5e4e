/*
 * Broadcast receiver that turns every broadcast it receives into a ConnectionStatusChanged event.
 * It passes Application.Context as the sender instead of the context it was called with.
 */
using System;
using Android.App;
using Android.Content;
using DrareBex.DrabeVexData;

namespace DrareBex
{
    [BroadcastReceiver]
    public class NetworkStatus : BroadcastReceiver
    {
        public event EventHandler ConnectionStatusChanged;

        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                // Nothing is raised when nobody has subscribed.
                ConnectionStatusChanged?.Invoke(Application.Context, EventArgs.Empty);
            }
            catch (Exception e)
            {
                new DrabeVexLog().WriteLog(e.ToString());
                throw new Exception(e.ToString());
            }
        }
    }
}
