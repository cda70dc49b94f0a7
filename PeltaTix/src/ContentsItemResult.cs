/*
 * Result entry that parses its raw bytes into an MC4Result when it is constructed;
 * CalibratorContents follows that result's older, newer and instrument links to build chains, and
 * ToString prefixes the base text with a type label.
 */
using PeltaTix.MC4Data;

namespace PeltaTix
{
    public class ContentsItemResult: ContentsItemBase
    {
        MC4Result _Result;

        //-----------------------------------------------------------------
        public ContentsItemResult(string path, byte[] fileKey, byte[] data)
            :base(path, fileKey)
        {
            _Result = new MC4Result(data);
        }

        //-----------------------------------------------------------------
        public MC4Result Result
        {
            get { return _Result; }
        }

        //-----------------------------------------------------------------
        public override string ToString()
        {
            return "Result: " + base.ToString();
        }
    }
}
