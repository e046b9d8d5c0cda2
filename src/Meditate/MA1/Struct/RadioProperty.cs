/*
 * Holds one 16-bit device value with its default and raw range, plus a zoom and an offset that map
 * the value to a slider scale as (raw - offset) / zoom. Setting Value raises change events for
 * both Value and UIValue, so bindings on either one refresh.
 */
using System;
using System.ComponentModel;

namespace Norremex.Meditate.MA1.Struct
{
    public class RadioProperty : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private Int16 value;
        public readonly Int16 defaultValue;
        public readonly Int16 minValue;
        public readonly Int16 maxValue;

        //實現滑動條所需參數
        public readonly double zoom;
        public readonly double offset;


        public RadioProperty(Int16 minValue, Int16 maxValue, Int16 defaultValue, double zoom, double offset)
        {
            value = defaultValue;
            this.defaultValue = defaultValue;
            this.minValue = minValue;
            this.maxValue = maxValue;

            this.zoom = zoom;
            this.offset = offset;

        }



        public Int16 Value
        {
            get { return value; }
            set
            {
                this.value = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Value"));
                    PropertyChanged(this, new PropertyChangedEventArgs("UIValue"));
                }
            }
        }
        public double UIValue
        {
            get
            {
                // For a calibration entry, raw 0 gives (0 - 1024) / 6.4 = -160.
                return (value - offset) / zoom;
            }

        }

        public double UIMaxValue
        {
            get
            {
                // For a calibration entry (range 64 to 1984, offset 1024, zoom 6.4) this gives
                // 150, and UIMinValue gives -150. A negative zoom swaps which raw limit produces
                // the UI maximum.
                return (((zoom >= 0) ? maxValue : minValue) - offset) / zoom;
            }

        }
        public double UIMinValue
        {
            get
            {
                return (((zoom >= 0) ? minValue : maxValue) - offset) / zoom;
            }

        }
        /// <summary>
        /// Resets through the Value setter, so listeners are notified of the change.
        /// </summary>
        public void Clear()
        {
            Value = defaultValue;
        }
        /// <summary>
        /// Compares only the current values, and against a Property rather than another
        /// RadioProperty.
        /// </summary>
        public bool Equals(Property p)
        {
            if ((object)p == null)
            {
                return false;
            }

            // Return true if the fields match:
            return Value.Equals(p.Value);

        }
    }
}
