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

            Total.Text = a.Add(Convert.ToInt32(One.Text),Convert.ToInt32(Two.Text)).ToString();

        }
    }
}
