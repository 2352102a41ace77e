namespace NetStat.Models
{
    /// <summary>
    /// One row of the Devices table. Dapper fills it by column name and binds its properties to the
    /// parameters of the same name; the library export writes it as XML, so it stays public.
    /// </summary>
    public class LibraryDevice
    {
        public string DeviceName { get; set; }
        public string IPAddress { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string DeviceType { get; set; }
        public string Manufacturer { get; set; }
        public string ModelName { get; set; }
        public string SerialNumber { get; set; }

        // The defaults match the Devices schema.
        public int NumberOfPorts { get; set; } = 1;
        public string ParentIP { get; set; }
        public int ParentPort { get; set; } = 1;
        public string ReportNumber { get; set; }
        public string Voltage { get; set; }
        public string Power { get; set; }
        public int PortA { get; set; } = 80;
    }
}
