/*
 * Maps a bound byte, float or bool to a Visibility by comparing it with the trigger value for its
 * type: equal gives TrueFor and unequal gives FalseFor. Each constructor sets one trigger, so the
 * other triggers keep their defaults of 1 and true. Any other value type is logged and returns
 * Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Norremex.Converters
{
    public class VisibilityConverter : IValueConverter
    {
        /// <summary>
        /// 轉換通道得顯示
        /// </summary>
        /// <param name="VisibleByteValue"> 觸發Value</param>
        public VisibilityConverter(byte VisibleByteValue) => this.VisibleByteValue = VisibleByteValue;

        /// <summary>
        /// 轉換File得顯示
        /// </summary>
        /// <param name="VisibleValue"> 觸發Value</param>
        public VisibilityConverter(float VisibleValue) => VisiblefloatValue = VisibleValue;

        public VisibilityConverter(bool VisibleBoolValue) => this.VisibleBoolValue = VisibleBoolValue;

        public VisibilityConverter(float VisibleValue, Visibility TrueFor, Visibility FalseFor)
        {
            VisiblefloatValue = VisibleValue;
            this.TrueFor = TrueFor;
            this.FalseFor = FalseFor;
        }

        public VisibilityConverter(bool VisibleBoolValue, Visibility TrueFor, Visibility FalseFor)
        {
            this.VisibleBoolValue = VisibleBoolValue;
            this.TrueFor = TrueFor;
            this.FalseFor = FalseFor;
        }

        /// <summary>
        /// No initializer, so this is Visibility.Visible, the enum's zero value, unless a
        /// constructor passes another value.
        /// </summary>
        private Visibility TrueFor;

        /// <summary>
        /// The byte trigger is held as a float, and the byte is promoted for the comparison. With
        /// the default of 1, a byte 1 gives TrueFor and 0 gives FalseFor.
        /// </summary>
        private float VisibleByteValue = 1F;// 此值將被轉換
        private float VisiblefloatValue = 1F;

        private bool VisibleBoolValue = true;

        private Visibility FalseFor = Visibility.Collapsed;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The type tests match the boxed type exactly, so an int or double value of 1 matches
            // none of them and takes the log path. Example: new VisibilityConverter(false) makes
            // false give Visible and true give Collapsed.
            if (value is byte) if ((byte)value == VisibleByteValue) return TrueFor; else return FalseFor;
            if (value is float) if ((float)value == VisiblefloatValue) return TrueFor; else return FalseFor;
            if (value is bool) if ((bool)value == VisibleBoolValue) return TrueFor; else return FalseFor;
            Log.ToConsole(LogMsgType.Warning, "Norremex.Converters.VisibilityConverter.Convert: Error values type");
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }     
}
