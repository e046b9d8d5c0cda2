/*
 * Defines a WPF Button whose look is driven by bindable properties: an image source string,
 * brushes for the mouse-over, pressed and in-use states, and the IsInUse flag. InitializeComponent
 * loads the markup of this partial class from ImageButton.xaml. The class only stores these values
 * as dependency properties and never reads them itself, so they matter only where styles,
 * templates or bindings use them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Norremex.Controls
{
    /// <summary>
    /// ImageButton.xaml 的互動邏輯
    /// </summary>
    public partial class ImageButton : Button
    {
        public ImageButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// As with every wrapper here, WPF bindings, styles and XAML set the value through SetValue
        /// directly, so code added to a wrapper's setter would not run for them.
        /// </summary>
        public string ImageBrushSource
        {
            get { return (string)GetValue(ImageBrushSourceProperty); }
            set { SetValue(ImageBrushSourceProperty, value); }
        }
        /// <summary>
        /// Registered with no metadata, so the default is null. The string name must match the
        /// wrapper's name for XAML and bindings to find it.
        /// </summary>
        public static readonly DependencyProperty ImageBrushSourceProperty =
            DependencyProperty.Register(
            "ImageBrushSource",
            typeof(string),
            typeof(ImageButton));

        /// <summary>
        /// Like the other brushes registered without metadata, this defaults to null and does not
        /// pick up the Button's own Foreground or Background.
        /// </summary>
        public Brush MouseOverForeground
        {
            get { return (Brush)GetValue(MouseOverForegroundProperty); }
            set { SetValue(MouseOverForegroundProperty, value); }
        }
        public static readonly DependencyProperty MouseOverForegroundProperty =
            DependencyProperty.Register(
            "MouseOverForeground",
            typeof(Brush),
            typeof(ImageButton));

        public Brush MouseOverBackground
        {
            get { return (Brush)GetValue(MouseOverBackgroundProperty); }
            set { SetValue(MouseOverBackgroundProperty, value); }
        }
        public static readonly DependencyProperty MouseOverBackgroundProperty =
            DependencyProperty.Register(
            "MouseOverBackground",
            typeof(Brush),
            typeof(ImageButton));

        public Brush PressedBorderBrush
        {
            get { return (Brush)GetValue(PressedBorderBrushProperty); }
            set { SetValue(PressedBorderBrushProperty, value); }
        }
        public static readonly DependencyProperty PressedBorderBrushProperty =
            DependencyProperty.Register(
            "PressedBorderBrush",
            typeof(Brush),
            typeof(ImageButton));

        public Brush PressedBackground
        {
            get { return (Brush)GetValue(PressedBackgroundProperty); }
            set { SetValue(PressedBackgroundProperty, value); }
        }
        public static readonly DependencyProperty PressedBackgroundProperty =
            DependencyProperty.Register(
            "PressedBackground",
            typeof(Brush),
            typeof(ImageButton));

        public Brush PressedBorderShadow
        {
            get { return (Brush)GetValue(PressedBorderShadowProperty); }
            set { SetValue(PressedBorderShadowProperty, value); }
        }
        public static readonly DependencyProperty PressedBorderShadowProperty =
            DependencyProperty.Register(
            "PressedBorderShadow",
            typeof(Brush),
            typeof(ImageButton));

        /// <summary>
        /// The in-use brushes pair with IsInUse, but nothing in this class switches between them;
        /// it only holds both values.
        /// </summary>
        public Brush InUseForeground
        {
            get { return (Brush)GetValue(InUseForegroundProperty); }
            set { SetValue(InUseForegroundProperty, value); }
        }
        public static readonly DependencyProperty InUseForegroundProperty =
            DependencyProperty.Register(
            "InUseForeground",
            typeof(Brush),
            typeof(ImageButton));

        public Brush InUseBackground
        {
            get { return (Brush)GetValue(InUseBackgroundProperty); }
            set { SetValue(InUseBackgroundProperty, value); }
        }
        public static readonly DependencyProperty InUseBackgroundProperty =
            DependencyProperty.Register(
            "InUseBackground",
            typeof(Brush),
            typeof(ImageButton));

        public bool IsInUse
        {
            get { return (bool)GetValue(IsInUseProperty); }
            set { SetValue(IsInUseProperty, value); }
        }
        /// <summary>
        /// Default false is set explicitly, so a new button starts out not in use until IsInUse is
        /// set or bound.
        /// </summary>
        public static readonly DependencyProperty IsInUseProperty =
            DependencyProperty.Register(
            "IsInUse",
            typeof(bool),
            typeof(ImageButton),
            new PropertyMetadata(false));
    }
}
