namespace Norremex
{
    /// <summary>
    /// The outcome of Global.RecoverDatas: success, or the first check that refused the file.
    /// </summary>
    public enum FileRecoveryState
    {
        RecoverySuccess,
        FileFormatFailed,
        UnSupportedDevice,
        UnSupportedVersion,
        DataTypeFailed
    }
}
