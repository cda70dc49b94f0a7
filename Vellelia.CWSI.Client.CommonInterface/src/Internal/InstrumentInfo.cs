/*
 * Holds every calibrator results-list entry gathered for one instrument id, with
 * CurrentInstrumentIndex choosing which entry CurrentResultListItem returns; an index outside the
 * list makes that property throw ArgumentOutOfRangeException.
 */
using System.Collections.Generic;
using BxCi = global::BxCommonInterface;

namespace Vellelia.CWSI.Client.CommonInterface.Internal
{
    internal class InstrumentInfo
    {
        internal InstrumentInfo()
        {
            ResultList = new List<BxCi.ResultListItem>();
        }

        internal List<BxCi.ResultListItem> ResultList { get; private set; }

        internal int CurrentInstrumentIndex { get; set; }

        internal BxCi.ResultListItem CurrentResultListItem => ResultList[CurrentInstrumentIndex];
    }
}
