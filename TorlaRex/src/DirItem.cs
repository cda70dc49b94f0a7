/*
 * Holds one directory entry as a raw name byte array plus a stat.h-style mode word, and classifies
 * it by testing single type bits of that mode. Names come out unmangled through Helpers.Conv, as
 * raw UTF-8, or, for files in ToString, as ASCII.
 */
using System;
using System.Text;

namespace TorlaRex
{
    public class DirItem
    {
        #region Private

        byte[] _bytes;
        st_modes _mode;

        #endregion

        public DirItem(byte[] dnameBytes, uint mode)
        {
            _bytes = dnameBytes;
            // The uint is cast straight to the flag enum, keeping every bit, so permission bits
            // ride along with the type bits.
            _mode = (st_modes)mode;
        }

        public bool IsDirectory()
        {
            // Tests only the 0x4000 bit; for example mode 0x41ED gives true.
            return (_mode & st_modes.__S_IFDIR) != 0;
        }
        
        public bool IsFile()
        {
            return (_mode & st_modes.__S_IFREG) != 0;
        }
         
        public byte[] GetBytes()
        {
            // Returns the stored array itself, the same one GetFileKey hands out, so caller edits
            // change this item.
            return _bytes;
        }
        
        public string GetDirectoryName()
        {
            return Helpers.Conv.UnMangleFileName(_bytes);
        }

        public string GetOriginalDirectoryName()
        {
            return Encoding.UTF8.GetString(_bytes);
        }
        
        public byte[] GetFileKey()
        {
            return _bytes;
        }
        
        public override string ToString()
        {
            // Checked before IsFile, so a mode with both 0x4000 and 0x8000 set prints as a
            // directory name.
            if (IsDirectory())
            {
                return GetDirectoryName();
            }
            else if (IsFile())
            {
                return Encoding.ASCII.GetString(GetFileKey());
            }
            else
            {
                return "Unknown";
            }
        }
        
        #region File status

        // http://driverdev.linuxdriverproject.org/android-source/include/uapi/asm-generic/stat.h.html
        [Flags]
        private enum st_modes : int
        {
            __S_IFDIR = 0x4000, // directory
            __S_IFCHR = 0x2000, // character special
            __S_IFBLK = 0x6000, // block special
            __S_IFREG = 0x8000, // regular
            __S_IFIFO = 0x1000, // fifo
            __S_IFLNK = 0xA000, // symbolic link
            __S_IFSOCK = 0xC000, // socket
            __S_ISUID = 0x800, // set user id on execution
            __S_ISGID = 0x400, // set group id on execution
            __S_ISVTX = 0x200, // save swapped text even after use
            __S_IREAD = 0x100, // read permission, owner
            __S_IWRITE = 0x080, // write permission, owner
            __S_IEXEC = 0x040,  // execute/search permission, owner
        }

        #endregion
    }
}
