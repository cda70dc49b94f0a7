using BxCommonInterface;
using MiraRen;

namespace TorlaRex
{
    partial class SpecsData
    {
        private readonly bool _russianVersion;
        private readonly bool _mc6ExVersion;

        /// <summary>
        /// Both flags are fixed at construction, so one instance serves only one device variant.
        /// </summary>
        public SpecsData(bool mc6ExVersion, bool russianVersion)
        {
            _mc6ExVersion = mc6ExVersion;
            _russianVersion = russianVersion;
        }
    }
}
