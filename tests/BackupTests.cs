/*
 * Checks the backup round trip on the shared Global.Informations and the table setters on fresh
 * Informations objects. Each test gets a new instance, whose fields capture the device id and
 * software version before it runs; Dispose puts them back and clears the tables so no changed
 * setting leaks into another test.
 */
using System;
using Norremex.Meditate.MA1.Struct;
using Xunit;

namespace Norremex.Tests
{
    /// <summary>
    /// The settings tables, and their backup and restore through Global.
    /// </summary>
    public class BackupTests : IDisposable
    {
        private static readonly Informations info = Global.Informations;
        private readonly byte deviceID = info.DeviceID[0];
        private readonly int[] swVersion = info.SwVersion;

        public void Dispose()
        {
            info.DeviceID[0] = deviceID;
            info.SwVersion = swVersion;
            info.ClearParamDatas();
        }

        private static void ChangeSettings()
        {
            // Both values differ from what ClearParamDatas leaves (100 and 0, as asserted below),
            // so a successful restore is visible.
            info.SetParamDataValue((GimbalParam)0, 150);
            info.SetParamDataValue((OSDParam)3, -20);
        }

        [Fact]
        public void ARestoredBackupBringsBackTheGimbalAndOSDValues()
        {
            ChangeSettings();
            byte[] file = Global.BackupDatas((DataType)1);
            info.ClearParamDatas();

            Assert.Equal(FileRecoveryState.RecoverySuccess, Global.RecoverDatas((DataType)1, file));
            Assert.Equal(150, info.GetParamDataValue((GimbalParam)0));
            Assert.Equal(-20, info.GetParamDataValue((OSDParam)3));
        }

        [Theory]
        [InlineData("another device", FileRecoveryState.UnSupportedDevice)]
        [InlineData("another version", FileRecoveryState.UnSupportedVersion)]
        [InlineData("another data type", FileRecoveryState.DataTypeFailed)]
        [InlineData("a changed byte", FileRecoveryState.FileFormatFailed)]
        public void ARefusedFileChangesNothing(string file, FileRecoveryState refusal)
        {
            ChangeSettings();
            // The backup is made under one condition that differs from the restore; the id,
            // version and cleared tables are then put back, so only that difference can refuse the
            // file.
            if (file == "another device")
                info.DeviceID[0] = 0x42;
            if (file == "another version")
                info.SwVersion = new[] { 2, 0, 92 };
            byte[] backup = Global.BackupDatas((DataType)1);
            if (file == "a changed byte")
                backup[10] ^= 0x01;
            info.DeviceID[0] = deviceID;
            info.SwVersion = swVersion;
            info.ClearParamDatas();

            Assert.Equal(refusal, Global.RecoverDatas(file == "another data type" ? (DataType)2 : (DataType)1, backup));
            // The cleared values must still be in place: a refused file changes nothing.
            Assert.Equal(100, info.GetParamDataValue((GimbalParam)0));
            Assert.Equal(0, info.GetParamDataValue((OSDParam)3));
        }

        [Fact]
        public void SetAllWithTheWrongLengthIsRefusedAndChangesNothing()
        {
            var table = new Informations();
            short[] before = table.GetAllGimbalParamDataValue();
            short[] values = new short[table.GimbalParamLength - 1];
            // The array is one entry short yet carries a changed first value, so an unchanged
            // table shows that nothing is written before the length is refused.
            values[0] = 150;

            Assert.False(table.SetAllGimbalParamDataValue(values));
            Assert.Equal(before, table.GetAllGimbalParamDataValue());
        }

        [Fact]
        public void SettingASliderValueStoresTheNearestRawValue()
        {
            var table = new Informations();

            // The raw value is Math.Round(value * zoom + offset): 2.56 × 10 is 25.6, which rounds
            // to 26.
            table.SetParamDataUIValue((GimbalParam)1, 2.56);   // zoom 10
            Assert.Equal(26, table.GetParamDataValue((GimbalParam)1));
            table.SetParamDataUIValue((GimbalParam)15, 45);    // zoom -1
            Assert.Equal(-45, table.GetParamDataValue((GimbalParam)15));
        }

        [Fact]
        public void ARawZeroShowsOnTheSliderThroughTheOffset()
        {
            var calibration = new Informations().GetCalibrateValueProperty((RadioCalibrate)0);

            // The expected value is (0 − 1024) / 6.4 = −160, the inverse of the setter's
            // arithmetic, compared to three decimal places.
            calibration.Value = 0;   // offset 1024, zoom 6.4
            Assert.Equal(-160, calibration.UIValue, 3);
        }
    }
}
