/*
 * Base for every entry in CalibratorContents, pairing the path an item was read from with its file
 * key; lookups match items on both, and links between items are only resolved within one path.
 */
using System.Text;

namespace PeltaTix
{
    public abstract class ContentsItemBase
    {
        string _path;
        byte[] _fileKey;

        //-----------------------------------------------------------------
        public ContentsItemBase(string path, byte[] fileKey)
        {
            _path = path;
            _fileKey = fileKey;
        }

        //-----------------------------------------------------------------
        public string Path
        {
            get { return _path; }
        }

        //-----------------------------------------------------------------
        public byte[] FileKey
        {
            get { return _fileKey; }
        }

        //-----------------------------------------------------------------
        public override string ToString()
        {
            // Renders the key bytes as ASCII text, so any byte above 127 shows as '?'.
            return _path + " " + System.Text.Encoding.ASCII.GetString(_fileKey);
        }
    }
}
