/*
 * Parses two typed integers, sums them with an Adder, and shows the result, blanking the total
 * when either input cannot be parsed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using OtherAssembly;


namespace TestCodeCoverage
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            Adder a = new Adder();

            try
            {
                Total.Text = a.Add(Convert.ToInt32(One.Text),Convert.ToInt32(Two.Text)).ToString();
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException)
            {
                // Empty, non-numeric or out-of-range input leaves Total blank rather than showing
                // a stale sum.
                Total.Text = string.Empty;
            }

        }
    }
}
