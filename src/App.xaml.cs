using System.Windows;

namespace NetStat
{
    public partial class App : Application
    {
    }
}
