namespace Norremex
{
    /// <summary>
    /// The kind of data a backup holds, written as its byte 3 and checked on restore.
    /// </summary>
    public enum DataType : byte
    {
    }
}
