/*
 * A WPF value converter that formats an int[] version as preText followed by dot-separated parts.
 * It shows two parts, or three when n is 3. Any value that is not an int[] is logged and shown as
 * "N/A".
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Norremex.Converters
{
    public class ToVersionConverter : IValueConverter
    {
        /// <summary>
        /// 將版本號陣列轉換成顯示文字
        /// </summary>
        public ToVersionConverter() : this("") { }

        /// <summary>
        /// 將版本號陣列轉換成顯示文字
        /// </summary> 
        /// <param name="preText"> 前置文字</param>
        public ToVersionConverter(string preText) : this(preText, 2) { }

        /// <summary>
        /// 將版本號陣列轉換成顯示文字
        /// </summary>
        /// <param name="preText"> 前置文字</param>
        /// <param name="n"> 顯示的版本號段數</param>
        public ToVersionConverter(string preText, int n)
        {
            this.preText = preText;
            // Only a value of 3 adds a third part. Any other value, including 1 or 4, gives two
            // parts.
            this.n =n;
        }

        private string preText = "";

        private int n = 2;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is int[]))
            {
                Log.ToConsole(LogMsgType.Warning, "Norremex.Converters.ToVersionConverter: Error values type");
                return "N/A";
            }
            int[] ints = (int[])value;
            // Example: preText "V", the array {1, 4, 2} and n 3 give "V1.4.2". An array with fewer
            // elements than the parts read throws IndexOutOfRangeException.
            string s= preText + ints[0] + "." + ints[1];
            if(n==3) s = s+ "." + ints[2];
            return s;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is string))
            {
                return 0;
            }
            return 1;
        }
    }
}
