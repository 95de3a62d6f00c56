using System.Windows;

namespace WpfExample
{
    public partial class App : Application
    {
    }
}
