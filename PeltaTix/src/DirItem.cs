using System;
using System.IO;
using System.Text;
using PeltaTix.Helpers;

namespace PeltaTix
{
    /// <summary>
    /// This class holds the directory item 
    /// </summary>
    public class DirItem
    {
        /// <summary>
        /// Type and permission bits from the device's mode word, using the POSIX numeric values.
        /// </summary>
        [Flags]
        enum st_modes
        {
            __S_IFDIR = 0x4000,// Directory.  
            __S_IFCHR = 0x2000,// Character device.
            __S_IFBLK = 0x6000,// Block device. 
            __S_IFREG = 0x8000,// Regular file. 
            __S_IFIFO = 0x1000,// FIFO. 
            __S_IFLNK = 0xa000,// Symbolic link.  
            __S_IFSOCK = 0xc000,// Socket.

            __S_ISUID = 0x800,// Set user ID on execution.
            __S_ISGID = 0x400,// Set group ID on execution.
            __S_ISVTX = 0x200,// Save swapped text after use (sticky).
            __S_IREAD = 0x100,// Read by owner.
            __S_IWRITE = 0x80,// Write by owner.
            __S_IEXEC = 0x40,// Execute by owner.
        }

        /// <summary>
        /// Internal byte array
        /// </summary>
        private byte[] _bytes;

        /// <summary>
        /// modes
        /// </summary>
        private st_modes _mode;

        public DirItem(byte[] dnameBytes, int mode)
        {
            // For files these bytes are the file key; for directories they are the possibly
            // mangled name.
            this._bytes = dnameBytes;
            this._mode = (st_modes)mode;
        }

        /// <summary>
        /// Returns true if the item is a directory
        /// </summary>
        /// <returns></returns>
        public Boolean IsDirectory()
        {
            // Any entry with the 0x4000 bit counts, so block devices (0x6000) and sockets (0xc000)
            // also answer true.
            return (this._mode & st_modes.__S_IFDIR) != 0;
        }

        /// <summary>
        /// Returns true if the item is a file
        /// </summary>
        /// <returns></returns>
        public Boolean IsFile()
        {
            // Any entry with the 0x8000 bit counts, so symbolic links (0xa000) and sockets
            // (0xc000) also answer true.
            return (this._mode & st_modes.__S_IFREG) != 0;
        }

        /// <summary>
        /// Returns raw byte array
        /// </summary>
        /// <returns></returns>
        public byte[] GetBytes()
        {
            return this._bytes;
        }

        /// <summary>
        /// Returns the name of the directory perhaps mangled
        /// </summary>
        /// <returns></returns>
        public string GetDirectoryName()
        {
            return Conv.UnMangleFileName(_bytes);
        }

        /// <summary>
        /// Returns the name of the directory non mangled
        /// </summary>
        /// <returns></returns>
        public string GetOriginalDirectoryName()
        {
            return Encoding.UTF8.GetString(_bytes);
        }

        /// <summary>
        /// Returns the file key
        /// </summary>
        /// <returns></returns>
        public byte[] GetFileKey()
        {
            // Returns the same array as GetBytes, not a copy, so changes by the caller affect this
            // item.
            return this._bytes;
        }

        /// <summary>
        /// Returns the string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            if (this.IsDirectory())
            {
                return this.GetDirectoryName();
            }
            else if (this.IsFile())
            {
                // File keys are shown as ASCII, so bytes above 127 are shown as '?'.
                return Encoding.ASCII.GetString(this.GetFileKey());
            }
            return "Unknown";
        }
    }
}
