using System;
using Norremex.Meditate.MA1.Struct;

namespace Norremex.Communication
{
    /// <summary>
    /// The requests the updater makes of the board that Communicator.DeviceID addresses, one
    /// request and one reply per call. An acknowledgement is one data byte, 0x01 for accepted.
    /// </summary>
    public class CommunicationProcess
    {
        private readonly Communicator comm;

        public CommunicationProcess(Communicator comm)
        {
            this.comm = comm;
        }

        public BootState? AskBootState()
        {
            byte[] reply = Request(Command.AskBootState, 1);
            if (reply == null) return null;
            return (BootState)reply[0];
        }

        public bool? SendReset(BootState state)
        {
            return SendReset(state, false);
        }

        /// <summary>
        /// With needReConnect, an accepted reset restarts the USB board, which leaves the bus, so the
        /// link is closed for the caller to rescan.
        /// </summary>
        public bool? SendReset(BootState state, bool needReConnect)
        {
            bool? ack = Acknowledge(Request(Command.SendReset, 1, (byte)state));
            if (ack == true && needReConnect)
                comm.Close();
            return ack;
        }

        public bool AskVersion()
        {
            byte[] reply = Request(Command.AskAppVersion, 3);
            if (reply == null) return false;
            Global.Informations.FwVersion = new int[] { reply[0], reply[1], reply[2] };
            return true;
        }

        public bool AskBLVersion()
        {
            byte[] reply = Request(Command.AskBLVersion, 3);
            if (reply == null) return false;
            Global.Informations.BLVersion = new int[] { reply[0], reply[1], reply[2] };
            return true;
        }

        public bool SendPowerOff()
        {
            return Acknowledge(Request(Command.SendPowerOff, 1)) == true;
        }

        /// <summary>
        /// CheckUpdateKey without data asks for the key version.
        /// </summary>
        public byte? AskKeyVersion()
        {
            byte[] reply = Request(Command.CheckUpdateKey, 1);
            if (reply == null) return null;
            return reply[0];
        }

        public bool? CheckUpdateKey(byte version, byte[] key)
        {
            byte[] data = new byte[key.Length + 1];
            data[0] = version;
            Array.Copy(key, 0, data, 1, key.Length);
            return Acknowledge(Request(Command.CheckUpdateKey, 1, data));
        }

        public bool SetBinarySize(int size)
        {
            return Acknowledge(Request(Command.SetBirarySize, 1,
                (byte)size, (byte)(size >> 8), (byte)(size >> 16), (byte)(size >> 24))) == true;
        }

        /// <summary>
        /// 0 when the board does not answer.
        /// </summary>
        public short AskPacketSize()
        {
            byte[] reply = Request(Command.AskPacketSize, 2);
            if (reply == null) return 0;
            return (short)(reply[0] | (reply[1] << 8));
        }

        public bool SendBinary(byte[] data, int offset, int count)
        {
            return Acknowledge(Checked(comm.Communicate(Command.SendBirary, data, offset, count), 1)) == true;
        }

        private byte[] Request(Command command, int replyLength, params byte[] data)
        {
            return Checked(comm.Communicate(command, data, 0, data.Length), replyLength);
        }

        /// <summary>
        /// A reply shorter than expected counts as none.
        /// </summary>
        private static byte[] Checked(byte[] reply, int replyLength)
        {
            return (reply != null && reply.Length >= replyLength) ? reply : null;
        }

        private static bool? Acknowledge(byte[] reply)
        {
            if (reply == null) return null;
            return reply[0] == 0x01;
        }
    }
}
