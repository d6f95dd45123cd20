// <summary>
//  Plugin version information.
// </summary>

namespace GooglePlayGames
{
    public class PluginVersion
    {
        /// <summary>
        /// The same version as VersionString, written as hexadecimal digits.
        /// </summary>
        public const int VersionInt = 0x0902;
        public const string VersionString = "0.9.02";
        public const long MinGmsCoreVersionCode = 4452000L;
    }
}
