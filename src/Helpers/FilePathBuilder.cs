using System;

namespace NetStat.Helpers
{
    /// <summary>
    /// All paths share the NeTester folder under the user's Documents, so reports, screenshots and
    /// utilities stay together.
    /// </summary>
    class FilePathBuilder
    {

        /// <summary>
        /// The NeTester folder itself, ending in a separator: the database, the log and the
        /// library backup are kept here.
        /// </summary>
        public static string BuildAppPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\NeTester\\";
        }

        public static string BuildReportsPath(string reportNum)
        {
            // reportNum is appended as given. Example: "42" gives Documents\NeTester\42.
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\NeTester\\" + reportNum;
        }

        public static string BuildScreenshotsPath(string reportNum)
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\NeTester\\Screenshots\\" + reportNum;
        }

        public static string BuildBundlePath()
        {
            return "";
        }

        public static string BuildUtilPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\NeTester\\MonitorUtilities";
        }
    }
}
