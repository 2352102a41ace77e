using System;
using System.Linq;
using System.Net;

namespace NetStat.Helpers
{
    class GenericValidation
    {
        /// <summary>
        /// ip must not be null, because Contains is called on it first.
        /// </summary>
        public static bool ValidateIP(string ip)
        {
            // Long text containing a colon is rejected before the dotted-quad checks.
            if (ip.Contains(":") && ip.Length > 15)
            {
                return false;
            }


            //check to see if string is in proper 4 part IP Format
            string[] arr = ip.Split('.');
            if (arr.Length != 4)
            {
                return false;
            }

            //if so, check to see if there are numbers out of range (greater than 255)
            try
            {
                // A part that is empty or not numeric makes int.Parse throw, and the catch below
                // turns that into false.
                if (int.Parse(arr[0]) > 255 || int.Parse(arr[1]) > 255 || int.Parse(arr[2]) > 255 || int.Parse(arr[3]) > 255)
                {
                    return false;
                }
            }
            catch
            {
                return false;

            }


            //and lastly go ahead and see if its a valid ip
            if (!IPAddress.TryParse(ip, out _))
            {
                return false;
            }

            //if all else passes return true!
            return true;
        }
    }
}
