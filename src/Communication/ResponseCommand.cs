namespace Norremex.Communication
{
    /// <summary>
    /// The command byte of a reply read by GproReturnPacket.
    /// </summary>
    public enum ResponseCommand : byte
    {
    }
}
