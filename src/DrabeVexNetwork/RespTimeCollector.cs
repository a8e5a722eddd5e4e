/*
 * Measures round trips on up to three legs at once, each with its own worker thread and
 * DrabeVexIcmp socket: LAN to the Wi-Fi DHCP gateway, LINK to the status object's
 * WanGatewayIpAddress, and WEB to GOOGLE_DNS_1. A manager thread paces the workers through pairs
 * of auto-reset events. It sets one event to release a ping, and the worker sets the other when
 * done. Each reply goes into a mutex-guarded list. Callers construct the collector, which starts
 * the threads, call StartCollect, drain results with ReadCollect, and end with StopCollect, which
 * aborts every thread.
 */
using System;
using System.Linq;
using System.Threading;
using DrareBex.DrabeVexData;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;


namespace DrareBex.DrabeVexNetwork
{
	public class RespTimeCollector
	{
        private const string _SYNCHRO_WORKER_LAN = "syncWorker_Lan";
        private const string _SYNCHRO_WORKER_LINK = "syncWorker_Link";
        private const string _SYNCHRO_WORKER_WEB = "syncWorker_Web";

        private const string _SYNCHRO_MANAGER_LAN = "syncManager_Lan";
        private const string _SYNCHRO_MANAGER_LINK = "syncManager_Link";
        private const string _SYNCHRO_MANAGER_WEB = "syncManager_Web";

        /// <summary>
        /// _THREAD_TEMPO is the 500 ms poll of a worker whose leg is down; ping timeouts start at
        /// _PING_TIMEOUT and move in steps of that size up to _MAX_PING_TIMEOUT.
        /// </summary>
        private const int _THREAD_TEMPO = 500;
        private const int _MAX_PING_TIMEOUT = 4000;
        private const int _PING_TIMEOUT = 1000;

        private IPAddress _ipAddressLan;
        private IPAddress _ipAddressLink;
        private IPAddress _ipAddressWeb;

        private DrabeVexIcmp _icmpLan;
        private DrabeVexIcmp _icmpLink;
        private DrabeVexIcmp _icmpWeb;

		private EventWaitHandle _syncManager_Lan;
		private EventWaitHandle _syncManager_Link;
		private EventWaitHandle _syncManager_Web;

		private EventWaitHandle _syncWorker_Lan;
		private EventWaitHandle _syncWorker_Link;
		private EventWaitHandle _syncWorker_Web;
				
		private Thread _thread_Manager;
		private Thread _thread_Lan;
		private Thread _thread_Link;
		private Thread _thread_Web;

        private Mutex _collectMutex = new Mutex();

		/// <summary>
		/// IsCollectStarted gates the manager's releases. IsCollectStopped ends the worker loops
		/// once set and is never cleared, so StartCollect does not restart a stopped collector.
		/// </summary>
		private bool IsCollectStarted;
		private bool IsCollectStopped;
		private DrabeVexStatus _status;
		/// <summary>
		/// Each leg's receive timeout in ms, changed after every ping by the Proc methods.
		/// </summary>
		private int _lanPingTimeout = _PING_TIMEOUT;
		private int _linkPingTimeout = _PING_TIMEOUT;
		private int _webPingTimeout = _PING_TIMEOUT;

        /// <summary>
        /// Workers append to _collectedReplies; ReadCollect moves them all into _readReplies.
        /// </summary>
        private List<DrabeVexPingReply> _collectedReplies = new List<DrabeVexPingReply>();
        private List<DrabeVexPingReply> _readReplies = new List<DrabeVexPingReply>();
        
        public RespTimeCollector(DrabeVexStatus status)
        {
            try
            {
                _status = status;
                // Each leg is decided once, from the connection state at construction. A leg not
                // created here never runs for this collector, and its null handles make the
                // manager skip it.
                if (_status.IsWiFiConnected())
                {
                    _syncWorker_Lan = new EventWaitHandle(false, EventResetMode.AutoReset, _SYNCHRO_WORKER_LAN);
                    _syncManager_Lan = new EventWaitHandle(false, EventResetMode.AutoReset, _SYNCHRO_MANAGER_LAN);
                    _ipAddressLan = new IPAddress(_status.WifiManager.DhcpInfo.Gateway & DrabeVexStatus.INT64_FLAG_MASK); // masque sur 32 bits non signes
                    _icmpLan = new DrabeVexIcmp(_ipAddressLan);
                    _thread_Lan = new System.Threading.Thread(new ThreadStart(ThreadProc_Lan));
                    _thread_Lan.Priority = System.Threading.ThreadPriority.Highest;
                    _thread_Lan.Start();
                }

                if (_status.IsWiFiConnected() || _status.IsMobileConnected())
                {
                    // The LINK leg needs WanGatewayIpAddress found beforehand by GetLinkIpAddress;
                    // a non-empty value that is not an IP address makes Parse throw.
                    if (_status.WanGatewayIpAddress != "")
                    {
                        _syncWorker_Link = new EventWaitHandle(false, EventResetMode.AutoReset, _SYNCHRO_WORKER_LINK);
                        _syncManager_Link = new EventWaitHandle(false, EventResetMode.AutoReset, _SYNCHRO_MANAGER_LINK);
                        _ipAddressLink = IPAddress.Parse(_status.WanGatewayIpAddress);
                        _icmpLink = new DrabeVexIcmp(_ipAddressLink);
                        _thread_Link = new System.Threading.Thread(new ThreadStart(ThreadProc_Link));
                        _thread_Link.Priority = System.Threading.ThreadPriority.Highest;
                        _thread_Link.Start();
                    }
                }

                if (_status.IsWiFiConnected() || _status.IsMobileConnected())
                {
                    _syncWorker_Web = new EventWaitHandle(false, EventResetMode.AutoReset, _SYNCHRO_WORKER_WEB);
                    _syncManager_Web = new EventWaitHandle(false, EventResetMode.AutoReset, _SYNCHRO_MANAGER_WEB);
                    _ipAddressWeb = IPAddress.Parse(DrabeVexStatus.GOOGLE_DNS_1);
                    _icmpWeb = new DrabeVexIcmp(_ipAddressWeb);
                    _thread_Web = new System.Threading.Thread(new ThreadStart(ThreadProc_Web));
                    _thread_Web.Priority = System.Threading.ThreadPriority.Highest;
                    _thread_Web.Start();
                }

                // The manager starts last, after every created worker, and first blocks on each
                // worker's startup signal.
                _thread_Manager = new System.Threading.Thread(new ThreadStart(ThreadProc_Manager));
                _thread_Manager.Priority = System.Threading.ThreadPriority.Highest;
                _thread_Manager.Start();
            }
            catch (System.ArgumentOutOfRangeException e)
            {
                DrabeVexLog lg = new DrabeVexLog();
                lg.WriteLog(e.ToString());
                throw new System.Exception(e.ToString());
            }

            catch (System.Exception e)
            {
                DrabeVexLog lg = new DrabeVexLog();
                lg.WriteLog(e.ToString());
                throw new System.Exception(e.ToString());
            }
            
        }



        private void ThreadProc_Manager()
        {
                 
            try
            {
                // Startup handshake: each worker sets its worker event once on entry, and these
                // waits consume those signals before any ping is released.
                if (_syncWorker_Lan != null) 
                {
                    _syncWorker_Lan.WaitOne();
                }
                if (_syncWorker_Link != null) 
                {
                    _syncWorker_Link.WaitOne();
                }
                if (_syncWorker_Web != null) 
                {
                    _syncWorker_Web.WaitOne();
                }

                int count = 0;

                // Only abort or an exception ends this loop; StopCollect aborts it. While the flag
                // is clear the loop sleeps in 1000 ms steps.
                while (true)
                {
                    if (IsCollectStarted)
                    {
                        // Every pass sets the manager event of each created leg. An auto-reset
                        // event holds at most one signal, so repeated sets before the worker waits
                        // release only one ping.
                        if(_syncWorker_Lan != null)
                            _syncManager_Lan.Set();
                        if(_syncWorker_Link != null)
                            _syncManager_Link.Set();
                        if(_syncWorker_Web != null)
                            _syncManager_Web.Set();
                         

                        // Only every tenth pass, starting with pass 0, waits for all workers; the
                        // other nine go straight back to setting the events. Because several Sets
                        // in a row leave one signal, one of these waits may return on a signal
                        // left from an earlier ping.
                        if (count % 10 == 0)
                        {
                            if(_syncWorker_Lan != null)
                                _syncWorker_Lan.WaitOne();
                            if(_syncWorker_Link != null)
                                _syncWorker_Link.WaitOne();
                            if(_syncWorker_Web != null)
                                _syncWorker_Web.WaitOne();
                        }     
                        count ++;
                    }
                    else
                    {
                        Thread.Sleep(_PING_TIMEOUT);
                    }
                        
                }


            }
            catch (ThreadAbortException)
            {
                Thread.ResetAbort();
            }
            catch (System.Exception e)
            {
                DrabeVexLog lg = new DrabeVexLog();
                lg.WriteLog(e.ToString());
                throw new System.Exception(e.ToString());
            }

        }

        private void ThreadProc_Lan()
        {

            try
            {
                // Pairs with the manager's startup wait.
                _syncWorker_Lan.Set();

                while (!IsCollectStopped)
                {

                    // The connection is checked again on each pass; while Wi-Fi is down the worker
                    // polls every 500 ms and answers the manager, so the other legs go on.
                    if (_status.IsWiFiConnected() == true)
                    {

                        // Blocks until the manager releases one ping; the worker event set
                        // afterwards tells the manager it finished.
                        _syncManager_Lan.WaitOne();
                        ProcLan();
                        _syncWorker_Lan.Set();

                    }
                    else
                    {

                        _syncWorker_Lan.Set();
                        Thread.Sleep(_THREAD_TEMPO);
                    }
                }

            }
            catch (ThreadAbortException)
            {
                _syncManager_Lan.Dispose();
                _syncWorker_Lan.Dispose();
                // Clearing the abort after disposal lets the thread end through this handler.
                Thread.ResetAbort();
            }
            catch (System.Exception e)
            {
                DrabeVexLog lg = new DrabeVexLog();
                lg.WriteLog(e.ToString());
                throw new System.Exception(e.ToString());
            }
        }

        /// <summary>
        /// Same handshake and loop as ThreadProc_Lan, except the leg counts as up on Wi-Fi or
        /// mobile.
        /// </summary>
        private void ThreadProc_Link()
        {
            try
            {
                _syncWorker_Link.Set();

                while (!IsCollectStopped)
                {
                    if (_status.IsWiFiConnected() == true || _status.IsMobileConnected() == true)
                    {

                        _syncManager_Link.WaitOne();
                        ProcLink();
                        _syncWorker_Link.Set();
                    }
                    else
                    {

                        _syncWorker_Link.Set();
                        Thread.Sleep(_THREAD_TEMPO);
                    }

                }

            }
            catch (ThreadAbortException)
            {

                _syncManager_Link.Dispose();
                _syncWorker_Link.Dispose();
                Thread.ResetAbort();
            }
            catch (System.Exception e)
            {
                DrabeVexLog lg = new DrabeVexLog();
                lg.WriteLog(e.ToString());
                throw new System.Exception(e.ToString());
            }
        }

        /// <summary>
        /// Same handshake and loop as ThreadProc_Lan, except the leg counts as up on Wi-Fi or
        /// mobile.
        /// </summary>
        private void ThreadProc_Web()
        {
            try
            {
                _syncWorker_Web.Set();
                while (!IsCollectStopped)
                {

                    if (_status.IsWiFiConnected() == true || _status.IsMobileConnected() == true)
                    {


                        _syncManager_Web.WaitOne();
                        ProcWeb();
                        _syncWorker_Web.Set();
                    }

                    else
                    {

                        _syncWorker_Web.Set();
                        Thread.Sleep(_THREAD_TEMPO);
                    }
                }

            }
            catch (ThreadAbortException)
            {

                _syncManager_Web.Dispose();
                _syncWorker_Web.Dispose();
                Thread.ResetAbort();
            }
            catch (System.Exception e)
            {
                DrabeVexLog lg = new DrabeVexLog();
                lg.WriteLog(e.ToString());
                throw new System.Exception(e.ToString());
            }

        }


        private void ProcLan()
        {

            try
            {
                // Checked again because Wi-Fi may have dropped while the worker waited for the
                // manager; if so, no ping is sent and no reply is added.
                if (_status.IsWiFiConnected() == true) {

					DrabeVexPingReply drabevexReply_Lan = _icmpLan.SendPing (DrabeVexStatus.WIFI, _lanPingTimeout, 0xFF);

					// Starting at 1000 ms, three failures step the timeout to 2000, 3000 and then
					// 4000, where it stays; one success then brings it back to 3000, and it never
					// drops below 1000. Replies are added whether they failed or not.
					if (drabevexReply_Lan.Rtt != -1) {
						// dernier ping correct
						// on decremente d'une unite le ping timeout
						_lanPingTimeout = Math.Max (_lanPingTimeout - _PING_TIMEOUT, _PING_TIMEOUT);
					} else {
						// il y a un ecart notable entre le socket send et receive
						// on incremente d'une unite le ping timeout
						_lanPingTimeout = Math.Min (_lanPingTimeout + _PING_TIMEOUT, _MAX_PING_TIMEOUT);
					}

					AddPingReply(drabevexReply_Lan);
				} 
            }
            catch (ThreadAbortException)
            {
                Thread.ResetAbort();
            }
            catch (System.Exception e)
            {
                DrabeVexLog lg = new DrabeVexLog();
                lg.WriteLog(e.ToString());
                throw new System.Exception(e.ToString());
            }
        }
        /// <summary>
        /// Same timeout stepping as ProcLan, for the LINK leg on Wi-Fi or mobile.
        /// </summary>
        private void ProcLink()
        {
            try
            {
                if (_status.IsWiFiConnected() == true || _status.IsMobileConnected() == true)
                {
                   
					DrabeVexPingReply drabevexReply_Link = _icmpLink.SendPing (DrabeVexStatus.LINK, _linkPingTimeout, 0xFF);
					if (drabevexReply_Link.Rtt != -1)
					{
						// dernier ping correct
						//on decremente d'une unite le ping timeout
						_linkPingTimeout = Math.Max(_linkPingTimeout - _PING_TIMEOUT, _PING_TIMEOUT);
					}
					else {
						// il y a un ecart notable entre le socket send et receive
						// on incremente d'une unite le ping timeout
						_linkPingTimeout = Math.Min(_linkPingTimeout + _PING_TIMEOUT, _MAX_PING_TIMEOUT);
					}

					AddPingReply(drabevexReply_Link);
				}
            }
            catch (ThreadAbortException)
            {
               Thread.ResetAbort();
                
            }
            catch (System.Exception e)
            {
                DrabeVexLog lg = new DrabeVexLog();
                lg.WriteLog(e.ToString());
                throw new System.Exception(e.ToString());
            }
        }
        /// <summary>
        /// Same timeout stepping as ProcLan, for the WEB leg on Wi-Fi or mobile.
        /// </summary>
        private void ProcWeb()
        {

            try
            {
                if (_status.IsWiFiConnected() == true || _status.IsMobileConnected() == true)
                {
                    
					DrabeVexPingReply drabevexReply_Web = _icmpWeb.SendPing (DrabeVexStatus.WEB, _webPingTimeout, 0xFF);
					if (drabevexReply_Web.Rtt != -1)
					{
						// dernier ping correct
						//on decremente d'une unite le ping timeout
						_webPingTimeout = Math.Max(_webPingTimeout - _PING_TIMEOUT, _PING_TIMEOUT);
					}
					else {
						// il y a un ecart notable entre le socket send et receive
						// on incremente d'une unite le ping timeout
						_webPingTimeout = Math.Min(_webPingTimeout + _PING_TIMEOUT, _MAX_PING_TIMEOUT);
					}

					AddPingReply(drabevexReply_Web);
	
				}
            }
            catch (ThreadAbortException)
            {
                Thread.ResetAbort();
            }
            catch (System.Exception e)
            {
                DrabeVexLog lg = new DrabeVexLog();
                lg.WriteLog(e.ToString());
                throw new System.Exception(e.ToString());
            }
        }

        public void AddPingReply(DrabeVexPingReply reply)
        {
            try
            {
                // Uses the same mutex that ReadCollect and StopCollect hold, so no reply is
                // appended while the lists are being copied or cleared.
                _collectMutex.WaitOne();
                _collectedReplies.Add(reply);
                _collectMutex.ReleaseMutex();
            }
            catch (ThreadAbortException)
            {
                    Thread.ResetAbort();
            }
            catch (System.Exception e)
            {
                DrabeVexLog lg = new DrabeVexLog();
                lg.WriteLog(e.ToString());
                throw new System.Exception(e.ToString());
            }
        }


        /// <summary>
        /// Returns the shared _readReplies, which the next call clears and refills, so callers must
        /// finish with it before calling again.
        /// </summary>
        public List<DrabeVexPingReply> ReadCollect()
        {
            try
            {
                _collectMutex.WaitOne();
                // Copies the buffered replies in arrival order, then empties the buffer so each
                // reply is returned once; with nothing buffered the result is empty and no IsLast
                // is set.
                _readReplies.Clear();
                foreach (DrabeVexPingReply coPingReply in _collectedReplies)
                    _readReplies.Add(coPingReply);
                _collectedReplies.Clear();

                if (_readReplies.Count > 0)
                    _readReplies.Last().IsLast = true;
                _collectMutex.ReleaseMutex();

                return _readReplies;

            }
            catch (System.Exception e)
            {
                DrabeVexLog lg = new DrabeVexLog();
                lg.WriteLog(e.ToString());
                throw new System.Exception(e.ToString());
            }

        }

        public void StartCollect()
        {
           
            try
            {
                // Only sets the flag; a manager sleeping while collection is off picks it up
                // within about 1000 ms.
                _collectMutex.WaitOne();
                IsCollectStarted = true;
                _collectMutex.ReleaseMutex();
            }
           catch (System.Exception e)
            {
                DrabeVexLog lg = new DrabeVexLog();
                lg.WriteLog(e.ToString());
                throw new System.Exception(e.ToString());
            }
        }


        /// <summary>
        /// Clears the flag first so the manager stops releasing workers, then drops buffered
        /// replies. Aborts the manager, then each worker, and waits at most 100 ms for each; a
        /// worker whose abort ends inside a ping leaves its loop after that ping.
        /// </summary>
        public bool StopCollect()
		{
			try 
			{

				// Setting IsCollectStopped ends each worker loop at its next check; a worker
				// blocked waiting for the manager stays there until the abort below.
				IsCollectStarted = false;
				IsCollectStopped = true;

				// The mutex is held from the clear until every abort has been issued, so no worker
				// can append in between.
				_collectMutex.WaitOne();

				_readReplies.Clear();
				_collectedReplies.Clear();

				// The manager goes first, because each aborted worker disposes the handles it sets.
				if (_thread_Manager != null)
				{
					_thread_Manager.Abort ();
					_thread_Manager.Join (100);
				}
				if (_thread_Lan != null)
				{
					_thread_Lan.Abort ();
					_thread_Lan.Join (100);
				}
				if (_thread_Link != null)
				{
					_thread_Link.Abort ();
					_thread_Link.Join (100);
				}
				if (_thread_Web != null)
				{
					_thread_Web.Abort ();
					_thread_Web.Join (100);
				}

				_collectMutex.ReleaseMutex ();

				// True is returned whether or not each thread ended within its 100 ms.
				return true;
			}
			catch (System.Exception e)
			{
                DrabeVexLog lg = new DrabeVexLog();
                lg.WriteLog(e.ToString());
                throw new System.Exception(e.ToString());
			}
        }

    }
}
