using System;
using System.Runtime.InteropServices;
using System.Text;

namespace SharedUtilities
{
    public class HexagonPath
    {
        private const int CSIDL_PERSONAL = 0x0005;           // My Documents.
        private const int CSIDL_COMMON_DOCUMENTS = 0x002e;   // Shared My Documents folder (visible to all users).
        private const int CSIDL_COMMON_APPDATA = 0x0023;     // Shared Application Data folder (visible to all users).
        private const int CSIDL_LOCAL_APPDATA = 0x001c;      // Application Data.
        private const int CSIDL_FLAG_CREATE = 0x8000;        // Combine with CSIDL_xxxxxx to force folder creation in SHGetFolderPath().

        // Major functions to get special folder paths on Windows
        [DllImport("shell32.dll")]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern int SHGetFolderPath([In] Int32 hwndOwner, [In] Int32 nFolder, [In] Int32 hToken, [In] Int16 dwFlags, [In, Out] StringBuilder szPath);

        // For getting the path of shared data.
        public static string GetSystemVisibleDataPath()
        {
            StringBuilder sb = new StringBuilder(256);
            // CSIDL_FLAG_CREATE makes the folder if it is missing. The return code is not checked,
            // so on failure the buffer stays empty.
            HexagonPath.SHGetFolderPath(0, HexagonPath.CSIDL_COMMON_APPDATA | HexagonPath.CSIDL_FLAG_CREATE, 0, 0, sb);

            return sb.ToString();
        }

        // For getting the path of shared performance test data.
        public static string GetSystemVisiblePerformanceTestDataPath()
        {
            // The result ends with a backslash, so file names can be appended directly.
            return GetSystemVisibleDataPath() + @"\Hexagon\PC-DMIS\PerformanceTestData\";
        }
    }
}
