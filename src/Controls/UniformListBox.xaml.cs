/*
 * A ListBox with Rows and Columns integer dependency properties, both defaulting to 1. The class
 * only stores these counts; any layout use comes from the XAML loaded by InitializeComponent.
 */
using System.Windows.Controls;
namespace Norremex.Controls
{
    /// <summary>
    /// UniformListBox.xaml 的互動邏輯
    /// </summary>
    public partial class UniformListBox : ListBox
    {
        public UniformListBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rows and Columns have no validation callback, so any int, including zero or a negative
        /// count, is stored as given.
        /// </summary>
        public static readonly System.Windows.DependencyProperty RowsProperty = System.Windows.DependencyProperty.Register("Rows", typeof(int), typeof(UniformListBox), new System.Windows.PropertyMetadata(1));

        public static readonly System.Windows.DependencyProperty ColumnsProperty = System.Windows.DependencyProperty.Register("Columns", typeof(int), typeof(UniformListBox), new System.Windows.PropertyMetadata(1));

        /// <summary>
        /// 列的數量
        /// </summary>
        public int Rows { set => SetValue(RowsProperty, value); get => (int)GetValue(RowsProperty); }

        /// <summary>
        /// 行的數量
        /// </summary>
        public int Columns
        {
            set => SetValue(ColumnsProperty, value);
            get => (int)GetValue(ColumnsProperty);
        }
    }
}
