using System.IO;

namespace FenveNix.NFTCommon.Utils
{
    public static class Utils
    {
        /// <summary>
        /// Folder under StreamingAssets where the factory keeps its temporary files.
        /// </summary>
        public const string TEMP_DIR = "TALDERENNftTemp";

        /// <summary>
        /// True when the path names an existing file.
        /// </summary>
        public static bool IsPathValid(string path)
        {
            return !string.IsNullOrEmpty(path) && File.Exists(path);
        }
    }
}
