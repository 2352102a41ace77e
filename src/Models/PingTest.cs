namespace NetStat.Models
{
    /// <summary>
    /// The PingTests columns that the test generator page lists and its popups read.
    /// </summary>
    public class PingTest
    {
        public string TestName { get; set; }
        public string Device { get; set; }
        public string IPAddress { get; set; }
        public string Bandwidth { get; set; }
    }
}
