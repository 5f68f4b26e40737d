/*
 * Shows a borderless splash window that reports service start-up progress, then fades out and
 * closes itself. Other code picks the mode with SetSplashMode, starts the fade with FadeSplash or
 * shortens it with ForceClose. Those methods take a lock on timerClose and hand UI work to the
 * form's thread through BeginInvoke. Once the timer is enabled, each tick refreshes the status and
 * percent text for the current mode, counts down the remaining milliseconds, sets Opacity to
 * remaining over total, and posts the close when the count reaches zero. Waiting-mode progress
 * comes from info polled from XtuServiceLaunchProgress; connecting-mode progress comes only from
 * elapsed time.
 */
namespace PerfTuneGui
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    using Intel.Utilities;

    /// <summary>
    /// Derived classes of the Form class are windows that can be used to create standard, 
    /// tool, borderless, and floating windows.
    /// </summary>
    public partial class Splash : Form
    {
        /// <summary>
        /// Property initializations
        /// </summary>
        private DateTime m_LastWaitForServiceUpdate = DateTime.Now;
        /// <summary>
        /// Last progress info; _OnUpdateStartProgress replaces it only when a fetch returns
        /// non-null, and _CalculateProgressPercent reads it under the lock.
        /// </summary>
        private XtuServiceLaunchProgress.ProgressInfo m_ProgressInfo =
            new XtuServiceLaunchProgress.ProgressInfo(null, 0, 0, 1, DateTime.Now);
        /// <summary>
        /// Starts at int.MaxValue, so the countdown never reaches zero in practice until ForceClose
        /// lowers it.
        /// </summary>
        public int m_MilliSecondsToClose = int.MaxValue;
        /// <summary>
        /// Denominator for the opacity ratio; with both counters at int.MaxValue the ratio stays
        /// effectively 1.0.
        /// </summary>
        private int m_MilliSecondsTotal = int.MaxValue;
        private SplashMode m_SplashMode;
        /// <summary>
        /// Set by SetSplashMode so the next tick resets the status and percent text instead of
        /// counting down.
        /// </summary>
        private bool m_SplashModeDirty = false;

        /// <summary>
        /// Guards FadeSplash so only one _OnTimerBegin is posted.
        /// </summary>
        private bool m_AlreadyFading = false;

        public enum SplashMode
        {
            WaitForService,
            ConnectToService,
        }

        /// <summary>
        /// <see cref="Splash.Splash"/> constructor
        /// </summary>
        public Splash()
        {
            InitializeComponent();

            // Get the executable version
            FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(Application.ExecutablePath);

            labelVersion.Text = fileVersion.FileVersion;
            labelCopyright.Text = fileVersion.LegalCopyright;

            // Check for the OEM logo file
            if (System.IO.File.Exists(DirectoryLookup.ApplicationDirectory() + Properties.Resources.OemSplashLogoFile))
            {
                // Open the OEM image with a Bitmap class
                Bitmap oemBanner = new Bitmap(DirectoryLookup.ApplicationDirectory() + Properties.Resources.OemSplashLogoFile);

                // Set the OEM panel to the OEM image
                OemLogoPanel.BackgroundImage = oemBanner;

                // Set the transparent background
                oemBanner.MakeTransparent();

                // Verify the OEM banner is valid size
                if (oemBanner.Height <= OemLogoPanel.Height && oemBanner.Width <= OemLogoPanel.Width)
                {
                    // Show the OEM banner alternate background
                    AltBannerPanel.Visible = true;

                    // Position the copyright label
                    this.labelCopyright.Location = new System.Drawing.Point((this.Width - this.labelCopyright.Width) / 2,
                        this.Height - 15 - this.labelCopyright.Height);

                    // Position the version labels
                    this.labelVersionTitle.Location = new System.Drawing.Point(172, 420);
                    // Places the version number directly to the right of its title, on the same
                    // row.
                    this.labelVersion.Location = new System.Drawing.Point(this.labelVersionTitle.Location.X + this.labelVersionTitle.Width, this.labelVersionTitle.Location.Y);

                    // Position the progress and status labels
                    this.labelProgressPercent.Location = new System.Drawing.Point(this.labelVersionTitle.Location.X, this.labelVersionTitle.Location.Y + (this.labelCopyright.Location.Y - this.labelVersionTitle.Location.Y) / 2);
                    // The status shares the percent label's row and lines up horizontally with the
                    // version number.
                    this.labelStatus.Location = new System.Drawing.Point(this.labelVersion.Location.X, this.labelProgressPercent.Location.Y);

                }
            }
            // Hide the form initially
            Visible = false;
        }

        /// <summary>
        /// Interval handler to close the splash screen when finished executing
        /// </summary>
        private void timerClose_Tick(object sender, EventArgs e)
        {
            bool closeForm = false;
            bool updateSplashProgress = false;
            // The timer object doubles as the lock shared with FadeSplash, ForceClose,
            // SetSplashMode and the progress methods.
            lock (timerClose)
            {
                // A mode change uses up this whole tick: the text is reset and the countdown is
                // not decremented.
                if (m_SplashModeDirty)
                {
                    if (m_SplashMode == SplashMode.WaitForService)
                    {
                        this.labelStatus.Text = Properties.Resources.StatusWaitForService;
                    }
                    else
                    {
                        this.labelStatus.Text = Properties.Resources.StatusConnectingToService;
                    }
                    this.labelProgressPercent.Text = "0%";
                    m_SplashModeDirty = false;
                }
                else
                {
                    DateTime currentTime = DateTime.Now;

                    if (m_SplashMode == SplashMode.WaitForService)
                    {
                        TimeSpan deltaTime = TimeSpan.FromTicks(currentTime.Ticks - m_LastWaitForServiceUpdate.Ticks);
                        // Waiting mode polls at most about once a second; _OnUpdateStartProgress
                        // applies its own finer checks.
                        if (deltaTime >= TimeSpan.FromSeconds(1))
                        {
                            updateSplashProgress = true;
                        } // else too soon to update progress
                    }
                    else
                    {
                        this.labelProgressPercent.Text = string.Format("{0}%", (int)(_CalculateProgressPercent()));
                    }

                    // Subtracts the current interval: 10 ms by default, or 33 ms after ForceClose.
                    m_MilliSecondsToClose -= timerClose.Interval;
                    if (0 >= m_MilliSecondsToClose)
                    {
                        timerClose.Enabled = false;
                        closeForm = true;
                    }
                    else
                    {
                        // Example: after ForceClose(1000) at full opacity, the total is 1000, so
                        // one 33 ms tick leaves 967 and an opacity of 0.967.
                        Opacity = ((double)m_MilliSecondsToClose) / m_MilliSecondsTotal;
                    }
                }
            }
            if (updateSplashProgress)
            {
                // UI updates and the close are posted after the lock is released, so the lock is
                // never held while they run.
                this.BeginInvoke(new System.Threading.WaitCallback(_OnUpdateStartProgress), new object[] { null });
            }
            if (closeForm)
            {
                this.BeginInvoke(new System.Threading.WaitCallback(_OnTimerClose), new object[] { null });
            }
        }

        /// <summary>
        /// Calculate the percent progress complete.
        /// </summary>
        /// <returns></returns>
        private double _CalculateProgressPercent()
        {
            XtuServiceLaunchProgress.ProgressInfo pi;
            
            double progressPercent = 0;

            lock (timerClose)
            {
                pi = m_ProgressInfo;
                // A zero or negative interval would make the waiting-mode division below blow up
                // or go negative.
                if (0 >= pi.IncrementInterval)
                {
                    pi.IncrementInterval = 1; // prevent divide by zero
                }
                switch (m_SplashMode)
                {
                    case SplashMode.WaitForService:
                    {
                        // Example: MinProgress 20, IncrementInterval 2, 10 seconds since TimeStamp
                        // gives 20 + 10 / 2 = 25, then capped at MaxProgress.
                        progressPercent = pi.MinProgress + TimeSpan.FromTicks(
                            DateTime.Now.Ticks - pi.TimeStamp.Ticks).TotalSeconds / pi.IncrementInterval;
                        if (progressPercent > pi.MaxProgress)
                        {
                            progressPercent = pi.MaxProgress;
                        }
                        break;
                    }
                    case SplashMode.ConnectToService:
                    {
                        // Rises 10 percent every 3 seconds, so it reaches the 100 cap after 30
                        // seconds; 6 seconds gives 20.
                        progressPercent = TimeSpan.FromTicks(
                            DateTime.Now.Ticks - pi.TimeStamp.Ticks).TotalSeconds * (10.0 / 3);
                        if (progressPercent > 100)
                        {
                            progressPercent = 100;
                        }
                        break;
                    }
                }
            }
            return progressPercent;
        }

        private void _OnUpdateStartProgress(object ignored)
        {
            DateTime dtNow = DateTime.Now;
            TimeSpan elapsedSinceLastUpdate = TimeSpan.FromTicks(
                dtNow.Ticks - m_LastWaitForServiceUpdate.Ticks);
            // Nothing happens until more seconds than the current IncrementInterval have passed
            // since the last successful fetch.
            if (elapsedSinceLastUpdate.TotalSeconds > m_ProgressInfo.IncrementInterval)
            {
                // Past 2.5 seconds it fetches fresh info; in between, it only recomputes the
                // percent from the info it already holds.
                if (elapsedSinceLastUpdate.TotalSeconds > 2.5)
                {
                    XtuServiceLaunchProgress.ProgressInfo pi;
                    pi = XtuServiceLaunchProgress.GetProgressInfo();
                    if (null != pi)
                    {
                        lock (timerClose)
                        {
                            // The last-update time is reset only on a successful fetch, so after a
                            // null result the next qualifying tick tries again.
                            m_LastWaitForServiceUpdate = DateTime.Now;
                            m_ProgressInfo = pi;
                            // Cleared first so a null InitTask leaves a blank status rather than
                            // the previous task's text.
                            labelStatus.Text = "";
                            if (null != pi.InitTask)
                            {
                                labelStatus.Text = pi.InitTask;
                            }
                            // The lock here is the same one _CalculateProgressPercent takes; C#
                            // locks are reentrant, so this does not deadlock.
                            labelProgressPercent.Text = string.Format("{0}%", (int)(_CalculateProgressPercent()));
                        }
                    }
                    else
                    {
                        ExceptionHandling.Log(EventLogEntryType.Warning, "Unable to update splash screen. ProgressInfo is null");
                    }
                }
                else
                {
                    lock (timerClose)
                    {
                        this.labelProgressPercent.Text = string.Format("{0}%", (int)(_CalculateProgressPercent()));
                    }
                }
            }
        }

        private void _OnTimerClose(object ignored)
        {
            // Under Mono a modal dialog of the main thread (the warning, a recovery prompt)
            // disables every other window, the splash on its own thread as well, and a disabled
            // form ignores Close; the splash closes regardless.
            this.Enabled = true;
            this.Close();
        }

        /// <summary>
        /// Runs on the form's thread, because FadeSplash posts it through BeginInvoke; the timer
        /// starts ticking only from here.
        /// </summary>
        private void _OnTimerBegin(object ignored)
        {
            lock (timerClose)
            {
                this.timerClose.Enabled = true;
            }
        }
        /// <summary>
        /// Cause the splash window to start fading out
        /// </summary>
        public void FadeSplash()
        {
            lock (timerClose)
            {
                // Repeated calls, including the one from ForceClose, start the timer at most once.
                if (false == m_AlreadyFading)
                {
                    m_AlreadyFading = true;

                    this.BeginInvoke(new System.Threading.WaitCallback(_OnTimerBegin), new object[] { null });
                }
            }
        }
        /// <summary>
        /// Shortens the remaining fade time and rescales the total so the opacity continues from
        /// its current value. Example: at an opacity of 0.5, ForceClose(1000) gives a total of
        /// 2000, so the next ratio starts at 0.5.
        /// </summary>
        public void ForceClose(int milliseconds_till_close)
        {
            lock (timerClose)
            {
                // A positive request can only shorten the countdown, never lengthen it. Zero or
                // less closes the form on the next tick.
                if (milliseconds_till_close > 0)
                {
                    m_MilliSecondsToClose = milliseconds_till_close < m_MilliSecondsToClose ? milliseconds_till_close : m_MilliSecondsToClose;
                }
                else
                {
                    m_MilliSecondsToClose = 0;
                }
                m_MilliSecondsTotal = (int)(m_MilliSecondsToClose / Opacity);
                // After this the fade steps 33 ms per tick instead of 10 ms.
                timerClose.Interval = 33;
                if (false == m_AlreadyFading)
                {
                    FadeSplash();
                }
            }
        }


        /// <summary>
        /// Set the splash mode
        /// </summary>
        public void SetSplashMode(SplashMode mode)
        {
            lock (timerClose)
            {
                // The percent and status update on the next tick, once the timer has been started.
                m_SplashMode = mode;
                m_SplashModeDirty = true;
            }
        }
    } // class Splash
} // namespace PerfTuneGui
