// Stand-in for the gimbal's five boards (tilt, roll, pan, OSD, IMU). The boards are a device that is
// not had here and is not rebuilt; this file is compiled into the tests only. It opens a Linux
// pseudo-terminal, hands out the slave's path as the port name that Communicator opens with
// SerialPort, reads request frames on the master side and answers each as the addressed board
// would, from that board's own state. Nothing is canned.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Norremex.Communication;
using Norremex.Meditate.MA1.Struct;

namespace Norremex.Stubs
{
    /// <summary>
    /// The state one board keeps. Tests set it up and read it back.
    /// </summary>
    public class Board
    {
        public BootState BootState = BootState.Application;
        public byte[] AppVersion = { 1, 0, 90 };
        public byte[] BLVersion = { 1, 8, 0 };
        public byte KeyVersion = 1;
        public byte[] Key = new byte[32];
        public short PacketSize = 64;
        public int DeclaredSize;
        public List<byte> Received = new List<byte>();
        public bool HasCompleteImage = true;
        public bool MotorsOn = true;

        /// <summary>
        /// The reply's data, or null when the board does not answer the command.
        /// </summary>
        internal byte[] Handle(Command command, byte[] data)
        {
            switch (command)
            {
                case Command.AskBootState:
                    return new[] { (byte)BootState };
                case Command.SendReset:
                    var target = (BootState)data[0];
                    bool accepted = target == BootState.Bootloader || (target == BootState.Application && HasCompleteImage);
                    if (accepted)
                        BootState = target;
                    return Ack(accepted);
                case Command.AskAppVersion:
                    return AppVersion;
                case Command.AskBLVersion:
                    return BLVersion;
                case Command.SendPowerOff:
                    MotorsOn = false;
                    return Ack(true);
                case Command.CheckUpdateKey:
                    if (data.Length == 0)
                        return new[] { KeyVersion };
                    return Ack(data.Skip(1).SequenceEqual(Key));
                case Command.SetBirarySize:
                    if (BootState != BootState.Bootloader)
                        return Ack(false);
                    DeclaredSize = data[0] | data[1] << 8 | data[2] << 16 | data[3] << 24;
                    Received.Clear();
                    HasCompleteImage = false;
                    return Ack(true);
                case Command.AskPacketSize:
                    return new[] { (byte)PacketSize, (byte)(PacketSize >> 8) };
                case Command.SendBirary:
                    if (BootState != BootState.Bootloader || Received.Count + data.Length > DeclaredSize)
                        return Ack(false);
                    Received.AddRange(data);
                    HasCompleteImage = Received.Count == DeclaredSize;
                    return Ack(true);
                default:
                    return null;
            }
        }

        private static byte[] Ack(bool accepted)
        {
            return new[] { accepted ? (byte)0x01 : (byte)0x00 };
        }
    }

    /// <summary>
    /// The five boards behind one pseudo-terminal. Id 0 reaches the board on the USB port (tilt).
    /// Disposing it closes the master side, as a pulled cable would.
    /// </summary>
    public sealed class GimbalBoards : IDisposable
    {
        public static readonly byte[] Ids = { 0x15, 0x16, 0x17, 0x9B, 0x9F };
        private const byte Header = 0x3F, Seed = 0x00;

        public readonly string PortName;
        private readonly Dictionary<byte, Board> boards = new Dictionary<byte, Board>();
        private readonly int master;
        // Held open so that the master never reads a hang-up while no Communicator has the port.
        private readonly int slave;
        private readonly Thread server;
        private volatile bool disposed;

        public GimbalBoards()
        {
            foreach (byte id in Ids)
                boards[id] = new Board();
            master = posix_openpt(O_RDWR | O_NOCTTY);
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
                throw new IOException("pseudo-terminal: errno " + Marshal.GetLastWin32Error());
            PortName = Marshal.PtrToStringAnsi(ptsname(master));
            slave = open(PortName, O_RDWR | O_NOCTTY);
            server = new Thread(Serve) { IsBackground = true };
            server.Start();
        }

        public Board this[byte id]
        {
            get { return boards[id == 0 ? Ids[0] : id]; }
        }

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            server.Join();
            close(master);
            close(slave);
        }

        private void Serve()
        {
            var pending = new List<byte>();
            var buffer = new byte[4096];
            while (!disposed)
            {
                var fds = new PollFd { fd = master, events = POLLIN };
                if (poll(ref fds, (UIntPtr)1, 50) <= 0)
                    continue;
                if ((fds.revents & POLLIN) == 0)
                {
                    Thread.Sleep(10);
                    continue;
                }
                int n = (int)read(master, buffer, (IntPtr)buffer.Length);
                for (int i = 0; i < n; i++)
                    pending.Add(buffer[i]);

                byte[] frame;
                while ((frame = NextFrame(pending)) != null)
                    Answer(frame);
            }
        }

        /// <summary>
        /// Takes one whole frame off the front of pending, skipping bytes until a header.
        /// </summary>
        private static byte[] NextFrame(List<byte> pending)
        {
            int start = pending.IndexOf(Header);
            pending.RemoveRange(0, start < 0 ? pending.Count : start);
            if (pending.Count < 6)
                return null;
            int length = 6 + pending[4] + 256 * pending[5];
            if (pending.Count < length)
                return null;
            byte[] frame = pending.GetRange(0, length).ToArray();
            pending.RemoveRange(0, length);
            return frame;
        }

        private void Answer(byte[] frame)
        {
            byte check = 0;
            for (int i = 1; i < frame.Length; i++)
                check ^= frame[i];
            Board board;
            if (check != Seed || !boards.TryGetValue(frame[2] == 0 ? Ids[0] : frame[2], out board))
                return;

            byte[] reply = board.Handle((Command)frame[3], frame.Skip(6).ToArray());
            if (reply == null)
                return;

            // Framed as a request is: the reply carries the id it was asked under.
            byte[] packet = new byte[reply.Length + 6];
            packet[0] = Header;
            packet[1] = Seed;
            packet[2] = frame[2];
            packet[3] = frame[3];
            packet[4] = (byte)reply.Length;
            packet[5] = (byte)(reply.Length >> 8);
            reply.CopyTo(packet, 6);
            for (int i = 2; i < packet.Length; i++)
                packet[1] ^= packet[i];
            write(master, packet, (IntPtr)packet.Length);
        }

        private const int O_RDWR = 0x2, O_NOCTTY = 0x100;
        private const short POLLIN = 0x1;

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int fd;
            public short events;
            public short revents;
        }

        [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)] private static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int unlockpt(int fd);
        [DllImport("libc")] private static extern IntPtr ptsname(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int open(string path, int flags);
        [DllImport("libc", SetLastError = true)] private static extern int poll(ref PollFd fds, UIntPtr nfds, int timeout);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] private static extern int close(int fd);
    }
}
