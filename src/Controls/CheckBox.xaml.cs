/*
 * Extends the WPF CheckBox with five brush dependency properties for mouse-over, pressed and
 * selected states. The class only stores these values. Any visual effect comes from the XAML
 * loaded by InitializeComponent.
 */
using System.Windows;
using System.Windows.Media;

namespace Norremex.Controls
{
    public partial class CheckBox : System.Windows.Controls.CheckBox
    {
        /// <summary>
        /// 當滑鼠在控制項上方時的背景
        /// </summary>
        public Brush MouseOverBackground
        {
            get { return (Brush)GetValue(MouseOverBackgroundProperty); }
            set { SetValue(MouseOverBackgroundProperty, value); }
        }
        public Brush MouseOverForeground
        {
            get { return (Brush)GetValue(MouseOverForegroundProperty); }
            set { SetValue(MouseOverForegroundProperty, value); }
        }
        /// <summary>
        /// 當滑鼠在控制項上方並且點下時的背景
        /// </summary>
        public Brush PressedBackground
        {
            get { return (Brush)GetValue(PressedBackgroundProperty); }
            set { SetValue(PressedBackgroundProperty, value); }
        }
        public Brush SelectedBackground
        {
            get { return (Brush)GetValue(SelectedBackgroundProperty); }
            set { SetValue(SelectedBackgroundProperty, value); }
        }
        public Brush SelectedForeground
        {
            get { return (Brush)GetValue(SelectedForegroundProperty); }
            set { SetValue(SelectedForegroundProperty, value); }
        }
        /// <summary>
        /// Registered without metadata, so this property and the next three read as null until they
        /// are set in markup or a style.
        /// </summary>
        public static readonly DependencyProperty MouseOverBackgroundProperty = DependencyProperty.Register("MouseOverBackground", typeof(Brush), typeof(CheckBox));
        public static readonly DependencyProperty MouseOverForegroundProperty = DependencyProperty.Register("MouseOverForeground", typeof(Brush), typeof(CheckBox));
        public static readonly DependencyProperty PressedBackgroundProperty = DependencyProperty.Register("PressedBackground", typeof(Brush), typeof(CheckBox));
        public static readonly DependencyProperty SelectedBackgroundProperty = DependencyProperty.Register("SelectedBackground", typeof(Brush), typeof(CheckBox));
        /// <summary>
        /// The only property here with a default, Brushes.White, so a selected foreground is
        /// defined even when none is set.
        /// </summary>
        public static readonly DependencyProperty SelectedForegroundProperty = DependencyProperty.Register("SelectedForeground", typeof(Brush), typeof(CheckBox), new PropertyMetadata(Brushes.White));

        public CheckBox()
        {
            // Loads the companion XAML for this control. It has to run in the constructor before
            // the control is shown.
            InitializeComponent();
        }
    }
}
