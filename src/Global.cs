/*
 * Serialises gimbal and OSD parameter values into a backup blob and restores them, and holds
 * application-wide state and binding helpers. BackupDatas prefixes the parameter bytes with device
 * ID, software version and data type, and Encode then adds a length prefix and SHA-1 digest.
 * RecoverDatas runs Decode and checks each prefix byte against the current Informations before
 * writing anything back. The three Meditate objects are created once at type initialisation, and
 * the other static fields stay null until assigned.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Security.Cryptography;

namespace Norremex
{
    internal class Global
    {
        private static byte[] Encode(byte[] Data)
        {
            // The layout is a four-byte length in BitConverter host order, the data unchanged,
            // then the 20-byte SHA-1 digest; ten data bytes give a 34-byte result.
            byte[] DataLengthBytes = BitConverter.GetBytes(Data.Length);

            byte[] ToBeHashedData = new byte[Data.Length + 1];
            Array.Copy(Data, 0, ToBeHashedData, 0, Data.Length);
            // The digest covers the data plus a trailing 0x47 byte, and Decode must append the
            // same byte for the check to pass.
            ToBeHashedData[ToBeHashedData.Length - 1] = 0x47;

            SHA1 HASH = new SHA1CryptoServiceProvider();
            byte[] DataHash = HASH.ComputeHash(ToBeHashedData);

            byte[] EncryptedData =
                new byte[DataLengthBytes.Length + Data.Length + DataHash.Length];
            Array.Copy(DataLengthBytes, 0, EncryptedData, 0, 4);
            Array.Copy(Data, 0, EncryptedData, 4, Data.Length);
            Array.Copy(DataHash, 0, EncryptedData, Data.Length + 4, DataHash.Length);

            return EncryptedData;
        }

        private static byte[] Decode(byte[] EncryptedData)
        {
            if (EncryptedData.Length < 4)
                return null;

            int DataLength = BitConverter.ToInt32(EncryptedData, 0);

            // Rejects negative lengths and any length beyond the bytes left after the prefix,
            // which also keeps the copy below in range.
            if (DataLength < 0 || DataLength > EncryptedData.Length - 4)
                return null;

            Byte[] Data = new byte[DataLength];
            Array.Copy(EncryptedData, 4, Data, 0, DataLength);

            // Whatever follows the data is taken as the digest; a size other than SHA-1's 20 bytes
            // fails the length test below.
            Byte[] DataHash = new byte[EncryptedData.Length - DataLength - 4];
            Array.Copy(EncryptedData, Data.Length + 4, DataHash, 0, DataHash.Length);

            byte[] ToBeHashedData = new byte[Data.Length + 1];
            Array.Copy(Data, 0, ToBeHashedData, 0, Data.Length);
            ToBeHashedData[ToBeHashedData.Length - 1] = 0x47;

            SHA1 HASH = new SHA1CryptoServiceProvider();
            byte[] ComputedDataHash = HASH.ComputeHash(ToBeHashedData);

            if (DataHash.Length != ComputedDataHash.Length)
                return null;

            // A single differing byte makes the whole decode return null.
            for (int ii = 0; ii < DataHash.Length; ii++)
            {
                if (DataHash[ii] != ComputedDataHash[ii])
                    return null;
            }

            return Data;
        }

        public static byte[] BackupDatas(DataType dataType)
        {
            byte[] GimbalData = Converter.ShortArrayToByteArray(Informations.GetAllGimbalParamDataValue());
            byte[] OSDData = Converter.ShortArrayToByteArray(Informations.GetAllOSDParamDataValue());

            byte[] BackupData = new byte[GimbalData.Length + OSDData.Length];

            Array.Copy(GimbalData, 0, BackupData, 0, GimbalData.Length);
            Array.Copy(OSDData, 0, BackupData, GimbalData.Length, OSDData.Length);

            // Four header bytes: the first DeviceID byte, two software version values cast to
            // byte, and the data type.
            byte[] DataBeBackuped = new byte[BackupData.Length + 4];

            DataBeBackuped[0] = Informations.DeviceID[0];
            DataBeBackuped[1] = (byte)Informations.SwVersion[0];
            DataBeBackuped[2] = (byte)Informations.SwVersion[1];
            DataBeBackuped[3] = (byte)dataType;

            Array.Copy(BackupData, 0, DataBeBackuped, 4, BackupData.Length);

            return Encode(DataBeBackuped);
        }

        public static FileRecoveryState RecoverDatas(DataType dataType,
            byte[] EncryptedData)
        {
            byte[] DataBeBackuped = Decode(EncryptedData);
            if (DataBeBackuped == null)
            {
                return FileRecoveryState.FileFormatFailed;
            }

            // Checks run in the order device, version, data type, then size, so the first mismatch
            // decides the returned state and Informations is left untouched.
            if (DataBeBackuped[0] != Informations.DeviceID[0])
            {
                return FileRecoveryState.UnSupportedDevice;
            }

            if ((DataBeBackuped[1] != (byte)Informations.SwVersion[0]) ||
                (DataBeBackuped[2] != (byte)Informations.SwVersion[1]))
            {
                return FileRecoveryState.UnSupportedVersion;
            }

            if (DataBeBackuped[3] != (byte)dataType)
            {
                return FileRecoveryState.DataTypeFailed;
            }

            byte[] BackupData = new byte[DataBeBackuped.Length - 4];
            Array.Copy(DataBeBackuped, 4, BackupData, 0, DataBeBackuped.Length - 4);

            // Each parameter is two bytes, e.g. 100 gimbal and 20 OSD parameters need exactly 240
            // bytes after the 4-byte header.
            byte[] GimbalData = new byte[Informations.GimbalParamLength * 2];
            byte[] OSDData = new byte[Informations.OSDParamLength * 2];
            if (BackupData.Length != (GimbalData.Length + OSDData.Length))
            {
                return FileRecoveryState.FileFormatFailed;
            }

            Array.Copy(BackupData, 0, GimbalData, 0, GimbalData.Length);
            Array.Copy(BackupData, GimbalData.Length, OSDData, 0, OSDData.Length);

            // Gimbal values come from the first part and OSD values from the rest, matching the
            // order BackupDatas wrote them.
            Informations.SetAllGimbalParamDataValue(Converter.ByteArrayToShortArray(GimbalData));
            Informations.SetAllOSDParamDataValue(Converter.ByteArrayToShortArray(OSDData));

            return FileRecoveryState.RecoverySuccess;
        }

        public static Languages.CulturesHelper CulturesHelper = null;
        public static XmlDataProvider xmlDocument;

        public static Communication.CommunicationProcess commProcess = null;

        public static readonly Meditate.MA1.Struct.Informations Informations =
            new Meditate.MA1.Struct.Informations();

        public static readonly Meditate.MA1.Struct.Configuration Config =
            new Meditate.MA1.Struct.Configuration();

        public static readonly Meditate.MA1.Struct.UpdateInfo UpdateInfo =
            new Meditate.MA1.Struct.UpdateInfo();

        public static void setBinding(
            FrameworkElement element,
            DependencyProperty dp,
            object source,
            string path)
        {
            // BindingMode.Default lets the target property's metadata choose the mode, and a null
            // converter passes values through unchanged.
            setBinding(element, dp, source, path, BindingMode.Default, null);
        }

        public static void setBinding(
            FrameworkElement element,
            DependencyProperty dp,
            object source,
            string path,
            IValueConverter converter)
        {
            setBinding(element, dp, source, path, BindingMode.Default, converter);
        }

        public static void setBinding(
            FrameworkElement element,
            DependencyProperty dp,
            object source,
            string path,
            BindingMode mode)
        {
            setBinding(element, dp, source, path, mode, null);
        }

        public static void setBinding(
            FrameworkElement element,
            DependencyProperty dp,
            object source,
            string path,
            BindingMode mode,
            IValueConverter converter)
        {
            // The binding reads from the given source object rather than from the element's
            // DataContext.
            Binding binding = new Binding(path);
            binding.Source = source;
            binding.Mode = mode;
            binding.Converter = converter;
            element.SetBinding(dp, binding);
        }

        public static void setMultiBinding(
            FrameworkElement element,
            DependencyProperty dp,
            Binding[] binding,
            BindingMode mode,
            IMultiValueConverter converter)
        {
            MultiBinding newbinding = new MultiBinding();
            newbinding.Mode = mode;
            newbinding.Converter = converter;
            // Bindings are added in array order, which is the order in which the converter
            // receives their values.
            for (int ii = 0; ii < binding.Length; ii++)
            {
                newbinding.Bindings.Add(binding[ii]);
            }
            element.SetBinding(dp, newbinding);
        }
    }
}
