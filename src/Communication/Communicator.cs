using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Management;
using System.Text.RegularExpressions;

namespace Norremex.Communication
{
    /// <summary>
    /// The gimbal's USB serial link: sends a SendPacket and reads the ReturnPacket that answers it.
    /// Header, Checksum and DeviceID are read by both packet classes when they are built.
    /// </summary>
    public class Communicator
    {
        public static byte Header = 0x3F, Checksum = 0x00, DeviceID;

        private readonly SerialPort port;
        private readonly Action loseConnected;
        private readonly EventArrivedEventHandler deviceRemove;
        private ManagementEventWatcher removeWatcher;

        public Communicator(string portName, Action loseConnected, EventArrivedEventHandler deviceRemove)
        {
            port = new SerialPort(portName, 115200, Parity.None, 8, StopBits.One);
            port.ReadTimeout = 500;
            this.loseConnected = loseConnected;
            this.deviceRemove = deviceRemove;
        }

        /// <summary>
        /// Opens the port and, on Windows, watches for a device being removed.
        /// </summary>
        public bool Open()
        {
            try
            {
                port.Open();
            }
            catch (Exception ex)
            {
                Log.ToConsole(LogMsgType.Error, "無法開啟 " + port.PortName + " : " + ex.Message);
                return false;
            }
            if (OperatingSystem.IsWindows())
            {
                removeWatcher = new ManagementEventWatcher(
                    new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 3"));
                removeWatcher.EventArrived += deviceRemove;
                removeWatcher.Start();
            }
            return true;
        }

        /// <summary>
        /// Safe to call more than once.
        /// </summary>
        public void Close()
        {
            if (removeWatcher != null)
            {
                removeWatcher.Stop();
                removeWatcher.Dispose();
                removeWatcher = null;
            }
            port.Close();
        }

        /// <summary>
        /// The COM ports of the USB devices whose PnP id starts with one of usbIDs (already escaped
        /// for WQL).
        /// </summary>
        public static SerialPort[] findSerialDevices(string[] usbIDs)
        {
            var ports = new List<SerialPort>();
            foreach (string usbID in usbIDs)
            {
                using (var searcher = new ManagementObjectSearcher(
                    "SELECT * FROM Win32_PnPEntity WHERE DeviceID LIKE '" + usbID + "%'"))
                {
                    foreach (ManagementBaseObject device in searcher.Get())
                    {
                        Match com = Regex.Match(device["Name"] as string ?? "", @"\((COM\d+)\)");
                        if (com.Success)
                            ports.Add(new SerialPort(com.Groups[1].Value));
                    }
                }
            }
            return ports.ToArray();
        }

        /// <summary>
        /// One request and its reply. Returns the reply's data, or null when no valid reply came;
        /// when the port itself fails, the link is closed and loseConnected is called.
        /// </summary>
        internal byte[] Communicate(Command command, byte[] data, int offset, int count)
        {
            try
            {
                port.DiscardInBuffer();
                var request = new SendPacket(command, data, offset, count);
                port.Write(request.Packet, 0, request.Packet.Length);

                var reply = new ReturnPacket(command);
                while (reply.Add(ReadByte()))
                {
                }
                return reply.Data;
            }
            catch (TimeoutException)
            {
                Log.ToConsole(LogMsgType.Warning, command + " : 沒有回應");
                return null;
            }
            catch (PacketFormatException ex)
            {
                Log.ToConsole(LogMsgType.Error, command + " : " + ex.Message);
                return null;
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidOperationException)
            {
                Log.ToConsole(LogMsgType.Error, command + " : 連線中斷 " + ex.Message);
                Close();
                loseConnected();
                return null;
            }
        }

        private byte ReadByte()
        {
            int b = port.ReadByte();
            if (b < 0)
                throw new IOException("End of stream");
            return (byte)b;
        }
    }
}
