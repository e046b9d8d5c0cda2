namespace Norremex.Meditate.MA1.Struct
{
    public enum UpdateState : byte
    {
        Init    = 0x00,
        Ready   = 0x01,
        Updating= 0x02,
        Success = 0x03,
        Failed  = 0x04,
    }

    public enum Part: int
    {
        Tilt    = 0x00,
        Roll    = 0x01,
        Pan     = 0x02,
        OSD     = 0x03,
        IMU     = 0x04,
        /// <summary>
        /// Count of parts, not a part; keep the entries above contiguous from zero.
        /// </summary>
        Length  = 0x05
    }
}
