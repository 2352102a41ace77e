/*
 * Gives the program one shared, synchronized settings instance holding a single user-scoped value,
 * the connection string. The property reads and writes that value by name through the base class's
 * indexer, so the key text must match the property name.
 */
using System.Configuration;

namespace NetStat.Properties
{
    /// <summary>
    /// The user's settings. DatabaseUtils keeps the database's connection string here.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string connectionString
        {
            get { return (string)this["connectionString"]; }
            set { this["connectionString"] = value; }
        }
    }
}
