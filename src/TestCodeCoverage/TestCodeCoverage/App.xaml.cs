using System.Windows;

namespace TestCodeCoverage
{
    public partial class App : Application
    {
    }
}
