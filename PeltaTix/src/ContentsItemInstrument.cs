/*
 * Instrument entry that parses its raw bytes into an MC4Instrument when it is constructed. It also
 * carries two fields that CalibratorContents fills in when it walks an instrument chain.
 * InstrumentVersion is the distance back from the instrument where the walk started, and
 * OriginalInstrumentFileKey is the key of the oldest instrument in that chain. Until such a walk
 * runs they hold 0 and null, and a later walk from a different starting instrument overwrites
 * them.
 */
using PeltaTix.MC4Data;

namespace PeltaTix
{
    public class ContentsItemInstrument: ContentsItemBase
    {
        MC4Instrument _Instr;
        int _instrumentVersion;
        byte[] _originalInstrumentFileKey;

        //-----------------------------------------------------------------
        public ContentsItemInstrument(string path, byte[] fileKey, byte[] data)
            :base(path, fileKey)
        {
            _Instr = new MC4Instrument(data);
        }

        //-----------------------------------------------------------------
        public MC4Instrument Instrument
        {
            get { return _Instr; }
        }

        //-----------------------------------------------------------------
        public int InstrumentVersion
        {
            get { return _instrumentVersion; }
            set { _instrumentVersion = value; }
        }

        //-----------------------------------------------------------------
        public bool IsOriginalInstrument()
        {
            // The first version of an instrument is the one with no older link.
            return _Instr.LinkOlderInstrument == null;
        }

        //-----------------------------------------------------------------
        public override string ToString()
        {
            return "Instr: " + base.ToString();
        }

        //-----------------------------------------------------------------
        public byte[] OriginalInstrumentFileKey
        {
            get { return _originalInstrumentFileKey; }
            set { _originalInstrumentFileKey = value; }
        }
    }
}
