/*
 * Holds app-wide settings as public static fields: three service addresses and a display name,
 * read without creating an instance.
 */
namespace FenveDex.Libraries
{
    public class MobileConfig
    {
        public MobileConfig()
        {
        }

        public static string LoginAPILink = "https://eportal.college.example/COOPERP/Mobile/Loginaspx.aspx";
        public static string AppLink = "https://eadmin.college.example/API/mobileapi.aspx";
        /// <summary>
        /// Ends with a slash, so a file name can be appended directly.
        /// </summary>
        public static string PhotoLink = "https://eadmin.college.example/COOPERP/StudentInfo/Photos/";
        public static string AppName = "NORRELOR Mobile";
    }
}
