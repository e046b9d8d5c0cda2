/*
 * Turns a bound value into one of two results fixed at construction: whenEqual when it matches the
 * stored value, otherwise the third argument.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Norremex.Converters
{
    public class TransformConverter : IValueConverter
    {
        /// <summary>
        /// 依綁定值是否等於 value 轉換成兩個值之一
        /// </summary>
        /// <param name="value"> 比較的值</param>
        /// <param name="whenEqual"> 相等時的結果</param>
        /// <param name="otherwise"> 不相等時的結果</param>
        public TransformConverter(object value, object whenEqual, object otherwise)
        {
            this.value = value;
            this.whenEqual = whenEqual;
            this.otherwise = otherwise;
        }

        private readonly object value;

        private readonly object whenEqual;

        private readonly object otherwise;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The static object.Equals is used, so two nulls match and boxed values compare by
            // their own Equals, which makes an int 1 and a long 1 unequal.
            return Equals(this.value, value) ? whenEqual : otherwise;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
