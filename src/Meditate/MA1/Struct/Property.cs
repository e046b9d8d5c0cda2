using System;

namespace Norremex.Meditate.MA1.Struct
{
    /// <summary>
    /// An entry of the OSD and gimbal tables: a RadioProperty whose slider value can also be set.
    /// </summary>
    public class Property : RadioProperty
    {
        public Property(Int16 minValue, Int16 maxValue, Int16 defaultValue, double zoom, double offset)
            : base(minValue, maxValue, defaultValue, zoom, offset)
        {
        }

        /// <summary>
        /// Setting it stores the raw value nearest value * zoom + offset.
        /// </summary>
        public new double UIValue
        {
            get { return base.UIValue; }
            set { Value = (Int16)Math.Round(value * zoom + offset); }
        }
    }
}
