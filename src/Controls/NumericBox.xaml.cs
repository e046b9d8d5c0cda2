/*
 * A TextBox for decimal input that keeps Text and the Value dependency property in step:
 * OnTextChanged parses the text into Value, and OnValueChanged rewrites Text only when Value
 * differs from it. OnKeyDown filters keys before they reach the text. It limits digits after the
 * point to DecimalPlaces, allows one point, and allows a leading minus only when Minimum is
 * negative. When the box loses focus, or Enter is pressed, TextCheck rounds the value, clamps it
 * to Minimum..Maximum, and ValueChanged is raised. While the box has focus, each mouse wheel notch
 * steps Value by one.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Norremex.Controls
{

    public partial class NumericBox : TextBox
    {
        /// <summary>
        /// Raised by NumericBox_LostFocus after TextCheck on every focus loss or Enter, whether or
        /// not Value changed. Changes to the Value property alone do not raise it.
        /// </summary>
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NumericBox));
        public event RoutedEventHandler ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }
        public static readonly RoutedEvent EnterPressedEvent = EventManager.RegisterRoutedEvent("EnterPressed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NumericBox));

        public static readonly DependencyProperty UnitProperty = DependencyProperty.Register("Unit", typeof(string), typeof(NumericBox), new PropertyMetadata(""));
        public static readonly DependencyProperty EnteringForegroundProperty = DependencyProperty.Register("EnteringForeground", typeof(Brush), typeof(NumericBox), new PropertyMetadata(Brushes.Green));
        public static readonly DependencyProperty DisabledForegroundProperty = DependencyProperty.Register("DisabledForeground", typeof(Brush), typeof(NumericBox), new PropertyMetadata(Brushes.Blue));
        public static readonly DependencyProperty ReplaceProperty = DependencyProperty.Register("Replace", typeof(bool), typeof(NumericBox));
        /// <summary>
        /// The default of 0 makes OnKeyDown reject the decimal point and makes OnValueChanged
        /// format with "f0".
        /// </summary>
        public static readonly DependencyProperty DecimalPlacesProperty = DependencyProperty.Register("DecimalPlaces", typeof(ushort), typeof(NumericBox));
        /// <summary>
        /// Maximum and Minimum both default to 0, which TextCheck and the wheel handler read as no
        /// range at all.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(decimal), typeof(NumericBox));
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(decimal), typeof(NumericBox));
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(decimal), typeof(NumericBox), new PropertyMetadata(0M, OnValueChanged));

        /// <summary>
        /// One handler instance is added on GotFocus and removed on LostFocus when the box is
        /// really unfocused.
        /// </summary>
        private MouseWheelEventHandler mouseWheelEventHandler;

        /// <summary>
        /// Text is parsed, with 0 used if it fails, and rewritten only when the parsed number
        /// differs from Value. This stops the loop with OnTextChanged, which sets Value from Text.
        /// Example: with DecimalPlaces 2, setting Value to 3.5 while Text is "1" writes "3.50".
        /// That text then parses back to 3.5, so nothing more changes.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NumericBox numericBox = d as NumericBox;
            decimal textValue;
            try
            {
                textValue = Convert.ToDecimal(numericBox.Text);
            }
            catch
            {
                textValue = 0;
            }
            if (numericBox.Value != textValue)
            {
                numericBox.Text = numericBox.Value.ToString('f' + numericBox.DecimalPlaces.ToString());
            }
        }

        public NumericBox()
        {
            InitializeComponent();
            LostFocus += NumericBox_LostFocus;
            GotFocus += NumericBox_GotFocus;
            // Setting Text runs OnTextChanged, which parses "0" and leaves Value at its default of
            // 0.
            this.Text = "0";
            this.mouseWheelEventHandler = new MouseWheelEventHandler(this.NumericBox_MouseWheel);
        }

        private void NumericBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // The wheel only steps the value while the box has focus; Enter raises this event
            // with focus kept, and the wheel stays on.
            if (!this.IsFocused) this.MouseWheel -= this.mouseWheelEventHandler;
            this.TextCheck();
            // Raised after TextCheck so handlers read the rounded and clamped Value.
            this.RaiseEvent(new RoutedEventArgs(NumericBox.ValueChangedEvent));
        }

        public string Unit
        {
            get => (string)GetValue(UnitProperty);
            set => SetValue(UnitProperty, value);
        }

        public Brush EnteringForeground
        {
            get => (Brush)GetValue(EnteringForegroundProperty);
            set => SetValue(EnteringForegroundProperty, value);
        }

        public Brush DisabledForeground
        {
            get => (Brush)GetValue(DisabledForegroundProperty);
            set => SetValue(DisabledForegroundProperty, value);
        }

        [Category("輸入設置"), Description("取代舊值,True表示取代")]
        public bool Replace
        {
            get => (bool)GetValue(ReplaceProperty);
            set => SetValue(ReplaceProperty, value);
        }

        [Category("輸入設置"), Description("小數位數,0表示不能輸入小數")]
        public ushort DecimalPlaces
        {
            get => (ushort)GetValue(DecimalPlacesProperty);
            set => SetValue(DecimalPlacesProperty, value);
        }

        [DefaultValue(0),Category("輸入設置"),Description("可輸入的最大值")]
        public decimal Maximum
        {
            get => (decimal)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        [DefaultValue(0), Category("輸入設置"), Description("可輸入的最小值")]
        public decimal Minimum
        {
            get => (decimal)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        [DefaultValue(0),Category("輸入設置"),Description("數值")]
        public decimal Value
        {
            get => (decimal)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        private void NumericBox_GotFocus(object sender, RoutedEventArgs e)
        {
            Log.ToConsole(LogMsgType.Warning, "NumericBox_GotFocus Event");
            // Turns the input method off so typed keys arrive directly at OnKeyDown for filtering.
            InputMethod.SetIsInputMethodEnabled(this, false);
            this.MouseWheel += this.mouseWheelEventHandler;
        }

        private void NumericBox_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Integer division: a notch with a Delta of 120 adds 1, -120 subtracts 1, and a
            // partial delta of 60 adds 0. Each assignment to Value runs OnValueChanged and can
            // rewrite Text.
            Value += e.Delta / Mouse.MouseWheelDeltaForOneLine;
            // Clamped to Maximum before Minimum; both limits 0 means no range, as in TextCheck.
            if (Minimum == 0 && Maximum == 0) return;
            Value = (Value > Maximum) ? Maximum : Value;
            Value = Value < Minimum ? Minimum : Value;
        }

        /// <summary>
        /// Runs on every text change. Text that does not parse, such as "abc", sets Value to 0 and
        /// clears the box. The re-entrant call for the cleared text fails to parse again, finds
        /// Text already empty and stops. base.OnTextChanged is not called, so the base TextChanged
        /// event is not raised.
        /// </summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            string text = Text;
            decimal textValue = Value;

            try
            {
                textValue = Convert.ToDecimal(text);
            }
            catch
            {
                textValue = 0;
                text = "";
            }
            if (this.Value != textValue)
            {
                this.Value = textValue;
            }
            if (!Text.Equals(text))  this.Text = text;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Raising LostFocusEvent runs NumericBox_LostFocus and so commits the entry through
            // TextCheck, while the box keeps keyboard focus.
            if (e.Key == Key.Return)
            {
                RaiseEvent(new RoutedEventArgs(UIElement.LostFocusEvent));
            }
            // In Replace mode only the digits 1 to 9 pass, and each first selects all the text so
            // that the digit replaces it. Every other key here, including 0, the point and minus,
            // is swallowed.
            if (this.Replace)
            {
                if ((e.Key >= Key.D1 && e.Key <= Key.D9) || ((e.Key >= Key.NumPad1) && e.Key <= Key.NumPad9))
                {
                    this.SelectAll();
                    e.Handled = false;
                }
                else
                {
                    e.Handled = true;
                }
            }
            else
            {
                int index = Text.IndexOf('.');
                // A digit is allowed before the point, or when there is no point. After the point
                // it is allowed only while fewer than DecimalPlaces digits follow. Example: with
                // DecimalPlaces 2 and the caret after the point, "1.2" accepts a digit and "1.23"
                // does not.
                if ((e.Key >= Key.D1 && e.Key <= Key.D9) || ((e.Key >= Key.NumPad1) && e.Key <= Key.NumPad9))
                {
                    if (index != -1 && this.SelectionStart > index)
                    {
                        if ((this.Text.Length - index - 1) < this.DecimalPlaces)
                        {
                            e.Handled = false;
                            return;
                        }
                    }
                    else
                    {
                        e.Handled = false;
                        return;
                    }
                }
                else if (e.Key == Key.D0 || e.Key == Key.NumPad0)
                {
                    // SelectionStart > 0 guarantees Text has a first character for Substring. A
                    // zero at the start is always allowed. Elsewhere it is allowed unless the text
                    // starts with "0": "0" followed by another zero is refused. The exception is
                    // "0.5" with places still free, where the point is at index 1.
                    if (SelectionStart > 0)
                    {
                        if ((this.Text.Substring(0, 1) != "0"))
                        {
                            e.Handled = false;
                            return;
                        }
                        else
                        {
                            if (index == 1 && (this.Text.Length - index - 1) < this.DecimalPlaces)
                            {
                                e.Handled = false;
                                return;
                            }
                        }
                    }
                    else
                    {
                        e.Handled = false;
                        return;
                    }
                }
                else if (e.Key == Key.Decimal || e.Key == Key.OemPeriod)
                {
                    Log.ToConsole(LogMsgType.Error, Text);
                    // Only one point, and only when decimals are enabled.
                    if (index == -1 && this.DecimalPlaces > 0)
                    {
                        e.Handled = false;
                        return;
                    }
                }
                else if (e.Key == Key.Subtract || e.Key == Key.OemMinus)
                {
                    // Minus only at the very start, only once, and only when negative values can
                    // be valid.
                    if (Minimum< 0 && base.Text.IndexOf('-') == -1 && SelectionStart == 0)
                    {
                        e.Handled = false;
                        return;
                    }
                }
                // Marks every key not accepted above as handled.
                e.Handled = true;
            }
        }

        /// <summary>
        /// 當輸出Converter值剛轉換成Null時執行
        /// </summary>
        private void TextCheck()
        {
            Log.ToConsole(LogMsgType.Warning, "TextCheck");
            try
            {
                // The text is trimmed before parsing. decimal.Round uses banker's rounding, so
                // with 2 places 2.345 becomes 2.34 and 2.355 becomes 2.36.
                decimal d = Convert.ToDecimal(Text.Trim());
                if (DecimalPlaces > 0) d = decimal.Round(d, DecimalPlaces);

                // Example: with Minimum -5 and Maximum 10, "12" is stored as 10 and "-8" is stored
                // as -5.
                if (Minimum == 0 && Maximum == 0)
                {
                    Value = d;
                }
                else
                {
                    if (d < Minimum) d = Minimum;
                    else if (d > Maximum) d = Maximum;
                    Value = d;
                }
            }
            catch
            {
                // Text that does not parse, such as an empty box, falls back to Minimum, which is
                // 0 when no range is set.
                Value = Minimum;
            }
        }
    }
}
