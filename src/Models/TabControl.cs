using NetStat.Views;
using System.Collections.ObjectModel;

namespace NetStat.Models
{
    /// <summary>
    /// One tab of the photos page: a camera name and its screenshots.
    /// </summary>
    class TabControl
    {
        public string Heading { get; set; }
        public ObservableCollection<ScreenshotControl> ScreenshotControls { get; set; }
    }
}
