// Stand-in for OpenNETCF.Desktop.Communication.CERegistry/CERegistryKey (the handheld's registry over RAPI),
// with only the members that BxDriverPPC/src/CommHandler.cs calls. A key is a text file of name=value
// lines in the device folder: HKLM\Ident is the file HKLM/Ident.txt.
using System;
using System.IO;

namespace OpenNETCF.Desktop.Communication
{
    public static class CERegistry
    {
        public static CERegistryKey LocalMachine
        {
            get { return new CERegistryKey("HKLM"); }
        }
    }

    public class CERegistryKey
    {
        private readonly string _path;

        internal CERegistryKey(string path)
        {
            _path = path;
        }

        /// <summary>Returns null when the key does not exist.</summary>
        public CERegistryKey OpenSubKey(string name, bool writable)
        {
            var key = new CERegistryKey(_path + "\\" + name);
            return File.Exists(key.FilePath) ? key : null;
        }

        /// <summary>Returns null when the value does not exist.</summary>
        public object GetValue(string name)
        {
            string[] lines = null;
            RAPI.Run(() => lines = File.ReadAllLines(FilePath));
            foreach (var line in lines)
            {
                var separator = line.IndexOf('=');
                if (separator > 0 && line.Substring(0, separator).Trim() == name)
                {
                    return line.Substring(separator + 1).Trim();
                }
            }
            return null;
        }

        private string FilePath
        {
            get { return RAPI.ToLocalPath(_path + ".txt"); }
        }
    }
}
