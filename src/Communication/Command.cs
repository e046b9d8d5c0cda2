/*
 * Defines the one-byte command codes, one enum value per request or action; the codes are sparse
 * rather than continuous.
 */
namespace Norremex.Communication
{
    /// <summary>
    /// Backed by byte, so each value fits in a single byte, and a cast to or from byte keeps the
    /// number unchanged.
    /// </summary>
    public enum Command : byte
    {
        AskBootState                = 0x00,
        AskBLVersion                = 0x01,
        SetBirarySize               = 0x02,
        AskPacketSize               = 0x03,
        SendBirary                  = 0x04,
        SendReset                   = 0x05,
        SetDefault                  = 0x06,
        /// <summary>
        /// No member has the value 0x07, so casting 0x07 to Command yields an unnamed value rather
        /// than throwing.
        /// </summary>
        AskAppVersion               = 0x08,
        SetPassword                 = 0x09,
        CheckPassword               = 0x0A,
        AskBluetoothMAC             = 0x0C,
        AskSerialNumber             = 0x0D,
        CheckUpdateKey              = 0x0E,
        SendUISource                = 0x14,
        SendRadioCalibrate          = 0x1B,
        AskCalibrateValue           = 0x1C,
        SendMotorTest               = 0x1E,
        SendBinding                 = 0x23,
        SendCustomFailSafe          = 0x25,
        /// <summary>
        /// The power, calibration and auto-tune commands sit in a separate block from 0xB8 to 0xCA.
        /// </summary>
        SendPowerOn                 = 0xB8,
        SendPowerOff                = 0xB9,
        SendMagCalibrate            = 0xBA,
        SendGyroCalibrate           = 0xBB,
        SendAutoTune                = 0xBC,
        SendLevelCalibrate          = 0xCA,
        /// <summary>
        /// A packet with no command byte (GproSendPacket); no other code has every bit set.
        /// </summary>
        Normal                      = 0xFF
    }
}
