/*
 * Turns driver results into CWSI entities. A list item only shows whether a result exists. A full
 * result gives its instrument, converted by the InstrumentAdapter handed in, together with the
 * whole result serialized as XML.
 */
using Bx = global::BxCommonInterface;
using Cwsi = Vellelia.CWSI.Domain.ClientApi.Entities;

namespace Vellelia.CWSI.Infrastructure.Adapter.CommonInterface
{
    public interface IResultAdapter
    {
        /// <summary>
        /// Null when the list item carries no result (an instrument only); the caller sets ResultId.
        /// </summary>
        Cwsi.ResultCollectionItem Adapt(Bx.ResultListItem resultListItem);

        Cwsi.Result Adapt(Bx.Result result);
    }

    internal class ResultAdapter : IResultAdapter
    {
        /// <summary>
        /// The factory passes its own InstrumentAdapter here, so both adapters share one instance.
        /// </summary>
        private readonly IInstrumentAdapter _instrumentAdapter;

        internal ResultAdapter(IInstrumentAdapter instrumentAdapter)
        {
            _instrumentAdapter = instrumentAdapter;
        }

        public Cwsi.ResultCollectionItem Adapt(Bx.ResultListItem resultListItem)
        {
            if (resultListItem == null)
            {
                return null;
            }

            // Example: AsFoundCount 0, AsLeftCount 0 and Repeats null or empty give false, so null
            // is returned. AsFoundCount 1 alone gives true. The returned item copies nothing from
            // the list item.
            var hasResult = resultListItem.AsFoundCount + resultListItem.AsLeftCount > 0
                || (resultListItem.Repeats != null && resultListItem.Repeats.Count > 0);

            return hasResult ? new Cwsi.ResultCollectionItem() : null;
        }

        public Cwsi.Result Adapt(Bx.Result result)
        {
            return result == null ? null : new Cwsi.Result { Instrument = _instrumentAdapter.Adapt(result.Instrument), ResultXml = InstrumentAdapter.ToXml(result) };
        }
    }
}
