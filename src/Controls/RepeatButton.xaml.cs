/*
 * Defines a variant of WPF's RepeatButton, which keeps raising Click while held down, with
 * bindable properties for an image source string and mouse-over and pressed brushes. It mirrors
 * the matching ImageButton properties except for the in-use state, and only stores the values for
 * styles, templates or bindings to use. Because the class has the same name as its base, the base
 * type is written fully qualified.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Norremex.Controls
{
    /// <summary>
    /// RepeatButton.xaml 的互動邏輯
    /// </summary>
    public partial class RepeatButton : System.Windows.Controls.Primitives.RepeatButton
    {
        public RepeatButton()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Held as a string, not an ImageSource; the class does no loading or checking of the path.
        /// </summary>
        public string ImageBrushSource
        {
            get { return (string)GetValue(ImageBrushSourceProperty); }
            set { SetValue(ImageBrushSourceProperty, value); }
        }
        /// <summary>
        /// Registered with owner RepeatButton, separately from ImageButton's field of the same
        /// name, so values set on one control type do not apply to the other.
        /// </summary>
        public static readonly DependencyProperty ImageBrushSourceProperty =
            DependencyProperty.Register(
            "ImageBrushSource",
            typeof(string),
            typeof(RepeatButton));

        public Brush MouseOverForeground
        {
            get { return (Brush)GetValue(MouseOverForegroundProperty); }
            set { SetValue(MouseOverForegroundProperty, value); }
        }
        public static readonly DependencyProperty MouseOverForegroundProperty =
            DependencyProperty.Register(
            "MouseOverForeground",
            typeof(Brush),
            typeof(RepeatButton));

        public Brush MouseOverBackground
        {
            get { return (Brush)GetValue(MouseOverBackgroundProperty); }
            set { SetValue(MouseOverBackgroundProperty, value); }
        }
        public static readonly DependencyProperty MouseOverBackgroundProperty =
            DependencyProperty.Register(
            "MouseOverBackground",
            typeof(Brush),
            typeof(RepeatButton));

        public Brush PressedBorderBrush
        {
            get { return (Brush)GetValue(PressedBorderBrushProperty); }
            set { SetValue(PressedBorderBrushProperty, value); }
        }
        public static readonly DependencyProperty PressedBorderBrushProperty =
            DependencyProperty.Register(
            "PressedBorderBrush",
            typeof(Brush),
            typeof(RepeatButton));

        public Brush PressedBackground
        {
            get { return (Brush)GetValue(PressedBackgroundProperty); }
            set { SetValue(PressedBackgroundProperty, value); }
        }
        public static readonly DependencyProperty PressedBackgroundProperty =
            DependencyProperty.Register(
            "PressedBackground",
            typeof(Brush),
            typeof(RepeatButton));

        /// <summary>
        /// Like each brush here, it stays null until a style, binding or caller sets it.
        /// </summary>
        public Brush PressedBorderShadow
        {
            get { return (Brush)GetValue(PressedBorderShadowProperty); }
            set { SetValue(PressedBorderShadowProperty, value); }
        }
        public static readonly DependencyProperty PressedBorderShadowProperty =
            DependencyProperty.Register(
            "PressedBorderShadow",
            typeof(Brush),
            typeof(RepeatButton));
    }
}
