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

    public enum BootState : byte
    {
        Bootloader  = 0x00,
        Application = 0x01,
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

    /// <summary>
    /// Indexes into Informations' OSD table.
    /// </summary>
    public enum OSDParam : int
    {
    }

    /// <summary>
    /// Indexes into Informations' gimbal table.
    /// </summary>
    public enum GimbalParam : int
    {
    }

    /// <summary>
    /// Indexes into Informations' radio calibration table.
    /// </summary>
    public enum RadioCalibrate : int
    {
    }

    /// <summary>
    /// Indexes into Informations' flight info table.
    /// </summary>
    public enum FlightInfo : int
    {
    }

    /// <summary>
    /// Radio channels; each value is its slot in Informations.RadioMapping.
    /// </summary>
    public enum Radio : int
    {
        None    = 0x00,
        R1      = 0x01,
        R2      = 0x02,
        R3      = 0x03,
        R4      = 0x04,
        R5      = 0x05,
        R6      = 0x06,
        R7      = 0x07,
        R8      = 0x08,
        Min     = 0x09,
    }
}
