using System;

namespace NetStat.ViewModels
{
    /// <summary>
    /// A request to show another page: the page's type and the strings it is loaded with, the
    /// active report first.
    /// </summary>
    class ChangePageEventArgs : EventArgs
    {
        public Type NextPage { get; set; }
        public string[] StringProperties { get; set; }
    }
}
