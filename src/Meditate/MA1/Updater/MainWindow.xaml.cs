/*
 * A WPF window that finds a serial device, checks its boot state and runs a firmware update of
 * several parts on a background thread. The constructor binds controls one-way to the shared
 * Global objects and prepares a one-second DispatcherTimer. Until ConnState is true, each tick
 * starts a search thread that opens the first matching COM port; once it is true, the tick
 * verifies the device and sets UpdateState to Ready. The Update button starts UpdatingThread,
 * which puts each present part into its bootloader, waits for the port to come back and streams
 * each part's embedded binary through Update, mapping its progress into a fixed percentage range.
 * Unplugging, a lost connection or the Failed button all go through loseConnected, which closes
 * the port and restarts the search.
 */
namespace Norremex.Meditate.MA1.Updater
{
    using Norremex.Communication;
    using Norremex.Controls;
    using Norremex.Converters;
    using Norremex.Meditate.MA1.Struct;
    using Microsoft.Win32;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Management;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Threading;

    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Opened by comPortExist on the search or update thread and replaced on every successful
        /// search; it is closed by loseConnected, by a failed verification in the timer tick and by
        /// a failed transfer in Update.
        /// </summary>
        private Communicator comm;
        /// <summary>
        /// Written by comPortExist off the UI thread and read by the timer tick and by the wait
        /// loops in UpdatingThread; true means a port is open and Global.commProcess wraps it.
        /// </summary>
        private bool ConnState = false;
        private DispatcherTimer SearchDeviceTimer;
        /// <summary>
        /// The ThreadStart is kept so each tick can build a fresh Thread, because a Thread that has
        /// finished cannot be started again.
        /// </summary>
        private System.Threading.ThreadStart SearchDeviceThreadStart;
        private System.Threading.Thread SearchDeviceThread;

        public MainWindow()
        {
            InitializeComponent();

            // Logging starts off; Update also turns it off during each binary transfer and back on
            // afterwards.
            Log.LogState = false;

            #region Binding
            // Each binding reads the Global objects one-way, so the controls follow state changed
            // by the background threads. UpdateState alone drives the progress bar, the Update
            // button and both result buttons through TransformConverter.
            Global.setBinding(txtSwVersion, TextBlock.TextProperty, Global.Informations, "SwVersion", BindingMode.OneWay,
                new ToVersionConverter("V", 3));
            Global.setBinding(barUpdating, ProgressBar.VisibilityProperty, Global.UpdateInfo, "UpdateState", BindingMode.OneWay,
                new TransformConverter(UpdateState.Updating, Visibility.Visible, Visibility.Hidden));
            Global.setBinding(barUpdating, ProgressBar.ValueProperty, Global.UpdateInfo, "StatePercent", BindingMode.OneWay);
            // The firmware version panel is shown only while Global.Config.OnConnected is true.
            Global.setBinding(FwVersionPanel, DockPanel.VisibilityProperty, Global.Config, "OnConnected", BindingMode.OneWay,
                new VisibilityConverter(true));
            Global.setBinding(txtFwVersion, TextBlock.TextProperty, Global.Informations, "FwVersion", BindingMode.OneWay,
                new ToVersionConverter("V", 3));
            Global.setBinding(btnUpdate, Button.IsEnabledProperty, Global.UpdateInfo, "UpdateState", BindingMode.OneWay,
                new TransformConverter(UpdateState.Ready, true, false));
            Global.setBinding(btnUpdateSuccess, Button.VisibilityProperty, Global.UpdateInfo, "UpdateState", BindingMode.OneWay,
                new TransformConverter(UpdateState.Success, Visibility.Visible, Visibility.Collapsed));
            Global.setBinding(btnUpdateFailed, Button.VisibilityProperty, Global.UpdateInfo, "UpdateState", BindingMode.OneWay,
                new TransformConverter(UpdateState.Failed, Visibility.Visible, Visibility.Collapsed));
            Global.setBinding(status, Label.ContentProperty, Global.UpdateInfo, "StateText", BindingMode.OneWay);
            #endregion

            SearchDeviceTimer = new DispatcherTimer();
            // 1000 ms gives one search attempt or verification check per second, run on the UI
            // thread.
            SearchDeviceTimer.Interval = new TimeSpan(0, 0, 0, 0, 1000);
            SearchDeviceTimer.Tick += new EventHandler(SearchDeviceTimer_Tick);
            SearchDeviceThreadStart = new System.Threading.ThreadStart(comPortExist);
            // Created but not started, so the first tick has a thread whose IsAlive and
            // ThreadState it can query.
            SearchDeviceThread = new System.Threading.Thread(SearchDeviceThreadStart);
        }

        private void WindowTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnMaximize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = (WindowState != System.Windows.WindowState.Maximized) ? System.Windows.WindowState.Maximized : System.Windows.WindowState.Normal;
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = System.Windows.WindowState.Minimized;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            Log.ToConsole(LogMsgType.Normal, "************* 開始運行 ************* at Window_ContentRendered");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Log.ToConsole(LogMsgType.Normal, "************* 開始運行 ************* at Window_Loaded");
            // Searching begins as soon as the window has loaded.
            SearchProcess();
        }
        #region Connect
        /// <summary>
        /// The tick takes one of two roles. With no connection it starts a search thread. With a
        /// connection it verifies the device and, if that passes, stops polling and marks the
        /// device ready.
        /// </summary>
        public void SearchDeviceTimer_Tick(Object sender, EventArgs e)
        {
            if (ConnState)
            {
                Log.ToConsole(LogMsgType.Incoming, "搜尋到裝置並連接成功");
                // If verification fails, ConnState is cleared and the port closed, so the next
                // tick searches again from scratch.
                if (InformationVerify())
                {
                    SearchDeviceTimer.Stop();
                    Global.Config.OnConnected = true;
                    Global.UpdateInfo.UpdateState = UpdateState.Ready;
                }
                else
                {
                    ConnState = false;
                    if (comm != null)
                        comm.Close();
                }
            }
            else
            {
                // A search can take longer than the one-second interval, and this check keeps a
                // new search from overlapping one still running.
                if (SearchDeviceThread.IsAlive || SearchDeviceThread.ThreadState.Equals(System.Threading.ThreadState.Running))
                    Log.ToConsole(LogMsgType.Incoming, "上一個時間點的搜尋持續中");
                else
                {
                    SearchDeviceThread = new System.Threading.Thread(SearchDeviceThreadStart);
                    SearchDeviceThread.Start();
                }
                return;
            }
        }

        public void CommunicatorTimer_Tick(Object sender, EventArgs e)
        {
        }

        private void SearchStart()
        {
            // Returning early keeps repeated calls from resetting ConnState while a search is
            // already under way.
            if (SearchDeviceTimer.IsEnabled) return;
            ConnState = false;
            Log.ToConsole(LogMsgType.Normal, "搜尋裝置時序啟動");
            SearchDeviceTimer.Start();
        }

        /// <summary>
        /// Passed to Communicator as a callback, and also called by DeviceRemove and the Failed
        /// button. Clearing OnConnected hides the firmware panel, then the port is closed and
        /// SearchProcess resets UpdateInfo and restarts polling.
        /// </summary>
        public void loseConnected()
        {
            Log.ToConsole(LogMsgType.Normal, "loseConnected");
            if (Global.Config.OnConnected)
                Global.Config.OnConnected = false;
            else
                Log.ToConsole(LogMsgType.Error, "明明就沒有連線，多餘的執行loseConnected ? ");

            if (comm != null)
                comm.Close();

            SearchProcess();
        }
        #endregion

        public void SearchProcess()
        {
            Global.UpdateInfo.Clear();

            SearchStart();
        }

        /// <summary>
        /// Returns true when the device can be offered for update. A device in its bootloader is
        /// asked to reset to the application. A null or true reply returns false, so a later tick
        /// checks it again. A false reply is accepted, and FwVersion becomes {0,0,0}, so
        /// VersionCompare cannot report it as newer than non-negative software versions. A device
        /// in its application has its version read and is accepted.
        /// </summary>
        public bool InformationVerify()
        {
            var s = Global.commProcess.AskBootState();
            if (s == BootState.Bootloader)
            {
                var ret = Global.commProcess.SendReset(BootState.Application);
                if (ret == null) return false;
                if ((bool)ret)
                    return false;
                Global.Informations.FwVersion = new int[3];
                return true;
            }
            else if (s == BootState.Application)
            {
                Global.commProcess.AskVersion();
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Runs on the search thread from the timer and is called directly from UpdatingThread's
        /// reconnect loops. Only the first device matching UsbID is used, and the search time is
        /// logged.
        /// </summary>
        public void comPortExist()
        {
            Log.ToConsole(LogMsgType.Normal, "搜尋執行緒啟動");
            Stopwatch sw = new Stopwatch(); sw.Reset(); sw.Start();
            var serialDevice = Communicator.findSerialDevices(Global.Informations.UsbID);
            sw.Stop(); Log.ToConsole(LogMsgType.Warning, "搜尋時間 : " + sw.Elapsed.TotalMilliseconds.ToString());

            if (serialDevice.Length == 0)
            {
                ConnState = false;
                Log.ToConsole(LogMsgType.Warning, "沒有搜尋到裝置");
                return;
            }
            // loseConnected and DeviceRemove are handed over as callbacks, so a lost link or
            // removal restarts the search.
            comm = new Communicator(serialDevice[0].PortName, loseConnected, DeviceRemove);
            if (!comm.Open())
            {
                Log.ToConsole(LogMsgType.Error, "有裝置卻無法開啟 COM Port");
                return;
            }
            // ConnState is set only after commProcess wraps the new port, so code that sees true
            // can send commands at once.
            Global.commProcess = new CommunicationProcess(comm);
            ConnState = true;
        }

        /// <summary>
        /// Runs on its own thread. Progress is 1 after the bootloader resets, 3 to 5 while
        /// reconnecting, 6 to 95 across the five parts and 100 at the end.
        /// </summary>
        public void UpdatingThread()
        {
            Global.UpdateInfo.UpdateState = UpdateState.Updating;
            Global.UpdateInfo.StateText = "Iniital Device";

            Global.commProcess.SendPowerOff();
            // Devices are reset into the bootloader from the last index down to 0. A null or false
            // reply for any present device marks the update Failed and stops.
            for (int i = Global.Informations.ExistDevice.Length - 1; i >= 0; i--)
            {
                if (Global.Informations.ExistDevice[i])
                {
                    Communicator.DeviceID = Global.Informations.DeviceID[i];
                    var ret = Global.commProcess.SendReset(BootState.Bootloader, Global.Informations.NeedReConnect[i]);
                    if (ret == null || (bool)ret == false)
                    {
                        Global.UpdateInfo.UpdateState = UpdateState.Failed;
                        Global.UpdateInfo.StateText = "Initial Device Failed";
                        return;
                    }
                }
            }

            Global.UpdateInfo.StatePercent = 1;
            // Six dots 250 ms apart give a 1.5 second pause before the port is looked for again.
            for (int i = 1; i < 7; i++)
            {
                Global.UpdateInfo.StateText += ".";
                System.Threading.Thread.Sleep(250);
            }

            Global.UpdateInfo.StatePercent = 3;
            // There is no timeout: it retries every 250 ms until comPortExist opens a port.
            do
            {
                Global.UpdateInfo.StateText += ".";
                System.Threading.Thread.Sleep(250);
                Global.UpdateInfo.StatePercent = 4;
                comPortExist();
            } while (!ConnState);

            Global.UpdateInfo.StatePercent = 5;
            Global.UpdateInfo.StateText = "Updating...";

            Communicator.DeviceID = Global.Informations.DeviceID[0];
            Global.commProcess.AskBLVersion();
            // The key check runs for bootloader 1.8 or later, or any major version above 1; for
            // example 1.7 skips it and 1.8 or 2.0 enter. Non-short-circuit & and | evaluate every
            // operand.
            if ((Global.Informations.BLVersion[0] == 1 & Global.Informations.BLVersion[1] >= 8) |
                Global.Informations.BLVersion[0] > 1)
            {
                var CorrectKey = new byte[32];
                var version = Global.commProcess.AskKeyVersion();
                var old_sw_version = Global.Informations.SwVersion[0];
                Global.commProcess.CheckUpdateKey((byte)Global.Informations.SwVersion[0], CorrectKey);
            }

            // Each part gets a 17-point slice: IMU 6–23, OSD 24–41, Pan 42–59, Roll 60–77, Tilt
            // 78–95. Only Tilt asks for a reset on return, and the first failure ends the thread
            // with Failed already set by Update.
            if (!Update(Part.IMU, 6, 23))
                return;
            if (!Update(Part.OSD, 24, 41))
                return;
            if (!Update(Part.Pan, 42, 59))
                return;
            if (!Update(Part.Roll, 60, 77))
                return;
            if (!Update(Part.Tilt, 78, 95, true))
                return;

            // Four dots 300 ms apart, then reconnect attempts every 200 ms until a port is open
            // again.
            for (int i = 1; i < 5; i++)
            {
                Global.UpdateInfo.StateText += ".";
                System.Threading.Thread.Sleep(300);
            }

            do
            {
                Global.UpdateInfo.StateText += ".";
                System.Threading.Thread.Sleep(200);
                comPortExist();
            } while (!ConnState);

            Communicator.DeviceID = Global.Informations.DeviceID[0];
            // Reading the version again refreshes the firmware version shown before Success.
            Global.commProcess.AskVersion();

            Global.UpdateInfo.StatePercent = 100;
            System.Threading.Thread.Sleep(1000);
            Global.UpdateInfo.UpdateState = UpdateState.Success;
            Global.UpdateInfo.StateText = "Update Completed";
        }

        private bool Update(Part part, int start, int end)
        {
            // Same as the full overload without a reset request.
            return Update(part, start, end, false);
        }

        /// <summary>
        /// Selects the target through DeviceID indexed by the part, which needs Part values to line
        /// up with the Informations arrays. The binary is sent only when NeedUpdate is set, but any
        /// present part is reset to its application either way. DeviceID returns to 0 only on
        /// success.
        /// </summary>
        private bool Update(Part part, int start, int end, bool needReset)
        {
            Communicator.DeviceID = Global.Informations.DeviceID[(int)part];
            if (Global.Informations.NeedUpdate[(int)part])
            {
                var path = new Uri(Global.Informations.FileName[(int)part], UriKind.Relative);
                using var file = System.Windows.Application.GetResourceStream(path).Stream as UnmanagedMemoryStream;
                int size = (int)file.Length;
                if (!Global.commProcess.SetBinarySize(size))
                {
                    Global.UpdateInfo.UpdateState = UpdateState.Failed;
                    Global.UpdateInfo.StateText = "Update Failed";
                    return false;
                }

                Global.UpdateInfo.StatePercent = start;
                // The device chooses the packet size, and the buffer is allocated once at that
                // size.
                short packetSize = Global.commProcess.AskPacketSize();
                int i = 0;
                Log.LogState = false;
                byte[] data = new byte[packetSize];
                while (i < size)
                {
                    // The last read can be shorter than packetSize, so only readSize bytes are
                    // sent.
                    var readSize = file.Read(data, 0, packetSize);
                    if (!Global.commProcess.SendBinary(data, 0, readSize))
                    {
                        Log.LogState = true;
                        if (comm != null)
                            comm.Close();

                        Global.UpdateInfo.UpdateState = UpdateState.Failed;
                        Global.UpdateInfo.StateText = "Update Failed";
                        return false;
                    }
                    i += readSize;
                    // Integer progress within the part's slice. For example, start 6, end 23, size
                    // 1000 and i 500 gives 17*500/1000+6 = 14.
                    Global.UpdateInfo.StatePercent = (end - start) * i / size + start;
                }
                Log.LogState = true;
            }

            // A false or null reply means the device rejected the new image, which is reported as
            // a verification failure.
            if (Global.Informations.ExistDevice[(int)part])
            {
                var ret = Global.commProcess.SendReset(BootState.Application, needReset);
                if (ret == null || (bool)ret == false)
                {
                    Global.UpdateInfo.UpdateState = UpdateState.Failed;
                    Global.UpdateInfo.StateText = "Update Failed - Incorrect Verification";
                    return false;
                }
            }

            Communicator.DeviceID = 0;
            return true;
        }

        /// <summary>
        /// A WMI event handler from System.Management, passed to Communicator and run when the
        /// device is removed.
        /// </summary>
        public void DeviceRemove(Object sender, EventArrivedEventArgs e)
        {
            Log.ToConsole(LogMsgType.Warning, "偵測到拔除裝置...");
            loseConnected();
        }

        #region Button Action
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            var messageBoxCaption = "Attention";
            var messageBoxContent = "";

            // -1 means the device firmware is newer than the bundled software, so the user must
            // confirm before it is overwritten.
            if (VersionCompare() == -1)
            {
                messageBoxContent = "Original Gryo Verion is newer than Update Version. You need to download corresponding MA-1 Assistant. \r\n\r\n Click 「OK」 for update the firmware of Gyro, or click 「Cancel」 to abort.";
                var result = MessageBox.Show(messageBoxContent, messageBoxCaption, MessageBoxButton.OKCancel, MessageBoxImage.Warning);

                if (result == MessageBoxResult.Cancel)
                    return;
            }

            messageBoxContent = "Do not disconnect or close interface when updating, continue?";

            var resultq = MessageBox.Show(messageBoxContent, messageBoxCaption, MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (resultq == MessageBoxResult.No)
                return;

            var UpdatingThreadStart = new System.Threading.ThreadStart(UpdatingThread);
            var updatingThread = new System.Threading.Thread(UpdatingThreadStart);
            // The update runs off the UI thread so the window stays responsive while the bindings
            // show progress. As a foreground thread by default, it keeps the process alive until
            // it ends.
            updatingThread.Start();
        }

        private void btnUpdateFailed_Click(object sender, RoutedEventArgs e)
        {
            // Going back through loseConnected clears the update state and starts searching for
            // the device again.
            loseConnected();
        }

        private void btnUpdateSuccess_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        /// <summary>
        /// Compares the three version elements in order, returning 1 if the software is newer, -1
        /// if the device firmware is newer and 0 if equal. For example, software {2,1,0} against
        /// firmware {2,0,9} gives 1 at the second element.
        /// </summary>
        private int VersionCompare()
        {
            if (Global.Informations.SwVersion[0] > Global.Informations.FwVersion[0])
                return 1;

            if (Global.Informations.SwVersion[0] < Global.Informations.FwVersion[0])
                return -1;

            if (Global.Informations.SwVersion[1] > Global.Informations.FwVersion[1])
                return 1;

            if (Global.Informations.SwVersion[1] < Global.Informations.FwVersion[1])
                return -1;

            if (Global.Informations.SwVersion[2] > Global.Informations.FwVersion[2])
                return 1;

            if (Global.Informations.SwVersion[2] < Global.Informations.FwVersion[2])
                return -1;

            return 0;
        }
    }
}
