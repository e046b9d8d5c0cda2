/*
 * Runs CommunicationProcess over a real Communicator opened on the pseudo-terminal served by a
 * fresh GimbalBoards for each test, so every request is framed, answered from a Board's state and
 * read back. The static Communicator.DeviceID picks the board a call reaches and stays set between
 * calls. lostConnections counts loseConnected calls, which only Communicate's port-failure path
 * makes.
 */
using System;
using System.Linq;
using Norremex.Communication;
using Norremex.Meditate.MA1.Struct;
using Norremex.Stubs;
using Xunit;

namespace Norremex.Tests
{
    /// <summary>
    /// The device link, called as MainWindow calls it (set Communicator.DeviceID, then call), against
    /// the boards' stand-in.
    /// </summary>
    public class DeviceLinkTests : IDisposable
    {
        private readonly GimbalBoards boards = new GimbalBoards();
        private Communicator comm;
        private CommunicationProcess process;
        private int lostConnections;

        public DeviceLinkTests()
        {
            // GimbalBoards answers id 0 as the tilt board (0x15).
            Communicator.DeviceID = 0;
            Connect();
        }

        public void Dispose()
        {
            comm.Close();
            boards.Dispose();
            Communicator.DeviceID = 0;
        }

        /// <summary>
        /// What comPortExist does once the port is found.
        /// </summary>
        private void Connect()
        {
            comm = new Communicator(boards.PortName, () => lostConnections++, null);
            Assert.True(comm.Open());
            process = new CommunicationProcess(comm);
        }

        [Fact]
        public void CheckingAGimbalInItsApplicationReadsItsVersion()
        {
            boards[0].AppVersion = new byte[] { 1, 0, 92 };

            Assert.Equal(BootState.Application, process.AskBootState());
            Assert.True(process.AskVersion());
            Assert.Equal(new[] { 1, 0, 92 }, Global.Informations.FwVersion);
        }

        [Fact]
        public void ABoardInItsBootloaderStartsItsApplicationOnlyWithACompleteImage()
        {
            boards[0x15].BootState = BootState.Bootloader;
            boards[0x16].BootState = BootState.Bootloader;
            // 0x15 keeps the default complete image and 0x16 does not, so the same reset is
            // accepted by one and refused by the other.
            boards[0x16].HasCompleteImage = false;

            Assert.Equal(BootState.Bootloader, process.AskBootState());
            Assert.True(process.SendReset(BootState.Application));
            Assert.Equal(BootState.Application, boards[0x15].BootState);

            Communicator.DeviceID = 0x16;
            Assert.False(process.SendReset(BootState.Application));
            Assert.Equal(BootState.Bootloader, boards[0x16].BootState);
        }

        /// <summary>
        /// UpdatingThread and Update on two boards, the USB board (tilt) among them.
        /// </summary>
        [Fact]
        public void AnUpdateSendsEachBoardItsImageAndRestartsIt()
        {
            Board tilt = boards[0x15], imu = boards[0x9F];
            tilt.BLVersion = new byte[] { 1, 9, 0 };
            tilt.KeyVersion = 3;
            tilt.PacketSize = 32;
            imu.PacketSize = 64;

            Assert.True(process.SendPowerOff());
            Assert.False(tilt.MotorsOn);

            Communicator.DeviceID = 0x9F;
            Assert.True(process.SendReset(BootState.Bootloader, false));
            Communicator.DeviceID = 0x15;
            // Tilt is reset last with needReConnect; the accepted reset closes comm, and Connect
            // reopens the link before the bootloader is asked anything.
            Assert.True(process.SendReset(BootState.Bootloader, true));
            Assert.Equal(BootState.Bootloader, imu.BootState);
            Assert.Equal(BootState.Bootloader, tilt.BootState);
            Connect();

            Assert.True(process.AskBLVersion());
            Assert.Equal(new[] { 1, 9, 0 }, Global.Informations.BLVersion);
            Assert.Equal((byte)3, process.AskKeyVersion());
            // The board compares only the bytes after the version byte with its Key, 32 zeros by
            // default.
            Assert.True(process.CheckUpdateKey(1, new byte[32]));
            Assert.False(process.CheckUpdateKey(1, Enumerable.Repeat((byte)1, 32).ToArray()));

            byte[] imuImage = Enumerable.Range(0, 150).Select(i => (byte)i).ToArray();
            byte[] tiltImage = Enumerable.Range(0, 100).Select(i => (byte)(255 - i)).ToArray();
            SendImage(0x9F, imuImage, false);
            SendImage(0x15, tiltImage, true);
            Assert.Equal(imuImage, imu.Received);
            Assert.Equal(tiltImage, tilt.Received);
            Assert.Equal(BootState.Application, imu.BootState);
            Assert.Equal(BootState.Application, tilt.BootState);

            // The restart closed the link: the board, running again, is not asked.
            Assert.Null(process.AskBootState());
            // The call on the closed port took Communicate's port-failure path, which returned
            // null and also counted a lost connection; a fresh Communicator then reaches the
            // restarted board.
            Connect();
            Assert.Equal(BootState.Application, process.AskBootState());
        }

        private void SendImage(byte id, byte[] image, bool needReset)
        {
            Communicator.DeviceID = id;
            // SetBinarySize clears what the board received and marks its image incomplete, so the
            // chunks must follow it and the reset to Application is accepted only once the
            // received count equals the declared size.
            Assert.True(process.SetBinarySize(image.Length));
            short packetSize = process.AskPacketSize();
            Assert.Equal(boards[id].PacketSize, packetSize);
            // Chunks of packetSize with a shorter last one: 150 bytes at 64 go as 64, 64 and 22.
            for (int i = 0; i < image.Length; i += packetSize)
                Assert.True(process.SendBinary(image, i, Math.Min(packetSize, image.Length - i)));
            Assert.True(process.SendReset(BootState.Application, needReset));
        }

        [Fact]
        public void ABoardThatNothingAnswersTimesOut()
        {
            // No board has id 0x42, so the frame goes unanswered and the read times out after 500
            // ms; a timeout is not a lost connection.
            Communicator.DeviceID = 0x42;

            Assert.Null(process.AskBootState());
            Assert.Equal(0, lostConnections);
        }

        [Fact]
        public void ABoardRefusesAnImageOutsideItsBootloaderOrPastItsSize()
        {
            Communicator.DeviceID = 0x16;
            Assert.False(process.SetBinarySize(10));

            boards[0x16].BootState = BootState.Bootloader;
            Assert.True(process.SetBinarySize(10));
            // Eleven bytes against a declared 10 overflow, so the board refuses the whole chunk
            // and keeps none of it.
            Assert.False(process.SendBinary(new byte[11], 0, 11));
            Assert.Empty(boards[0x16].Received);
        }

        [Fact]
        public void APulledCableClosesTheLinkAndReportsTheLossOnce()
        {
            // With the master side closed, the exchange fails at the port: null comes back and
            // loseConnected runs exactly once.
            boards.Dispose();

            Assert.Null(process.AskBootState());
            Assert.Equal(1, lostConnections);
        }
    }
}
