/*
 * Swaps one DLL into another DLL's file name inside a folder and back again. set renames the
 * source DLL to the destination name, first moving any existing destination aside with a "save"
 * suffix. restore undoes both moves, so it must only follow a set that moved the source.
 */
using System.IO;

namespace SharedUtilities
{
    public class InterfacDllSetup
    {
        private string dllIppName;
        private string dllInterfacName;  
        
        public InterfacDllSetup(string path, string sourcedll, string destinationdll)
        {
            dllIppName = path + @"\" + sourcedll;
            dllInterfacName = path + @"\" + destinationdll;
        }

        public void set()
        {
            if ( !File.Exists(dllIppName))
            {
                return;
            }

            if (File.Exists(dllInterfacName))
            {
                File.Move(dllInterfacName, dllInterfacName+@"save");
            }

            File.Move(dllIppName, dllInterfacName);
        }

        public void restore()
        {
            // File.Move throws if the destination file is gone or the source name is already taken
            // again.
            File.Move(dllInterfacName, dllIppName);

            if (File.Exists(dllInterfacName+@"save"))
            {
                File.Move(dllInterfacName+@"save", dllInterfacName);
            }
        }
    }
}
