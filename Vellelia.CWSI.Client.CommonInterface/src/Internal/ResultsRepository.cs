/*
 * Lists, reads and removes the measurement results stored in a calibrator. GetResults walks the
 * device's result list, skips items without a result, records each item in the shared instrument
 * cache and gives it an id made of the instrument id, '.', and the list index. GetResultById and
 * RemoveResultById parse such an id back through FindResultListItem to the cached list item and
 * hand that item to the device. Each call runs inside TryExecute, which yields the response
 * through its out parameter.
 */
using System.Collections.Concurrent;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;
using Vellelia.CWSI.Infrastructure.Adapter.CommonInterface;
using Vellelia.CWSI.Client.CommonInterface.Internal.Extensions;
using BxCi = global::BxCommonInterface;

namespace Vellelia.CWSI.Client.CommonInterface.Internal
{
    using CWSI = Vellelia.CWSI.Domain.ClientApi.Entities;

    /// <summary>
    /// Results share the instrument cache with InstrumentsRepository: a result id is the id of its
    /// instrument plus the index of the result's list item in that instrument's ResultList, so ids
    /// resolve only after a listing (of instruments or results) has filled the cache.
    /// </summary>
    internal class ResultsRepository : CalibratorConnection, IResultRepository
    {
        /// <summary>
        /// FindResultListItem splits at the last separator, so an instrument id may itself contain
        /// dots while the index part cannot.
        /// </summary>
        private const char ResultIdSeparator = '.';

        private readonly BxCi.ICalibratorUpload _calibratorUpload;
        private readonly ConcurrentDictionary<string, InstrumentInfo> _instruments;
        private readonly IResultAdapter _resultAdapter;

        public ResultsRepository(BxCi.ICalibratorUpload calibratorUpload, ICalibrator calibrator, ConcurrentDictionary<string, InstrumentInfo> instruments)
            : base(calibrator)
        {
            _calibratorUpload = Helpers.Check.NotNull(calibratorUpload, nameof(calibratorUpload));
            _instruments = Helpers.Check.NotNull(instruments, nameof(instruments));
            _resultAdapter = CommonInterfaceAdapterFactory.GetResultAdapter();
        }

        /// <summary>
        /// For instrument id "a1" and index 2 this gives "a1.2".
        /// </summary>
        internal static string CreateResultId(string instrumentId, int index)
        {
            return instrumentId + ResultIdSeparator + index;
        }

        public ICWSIResponse<CWSI.ResultCollection> GetResults()
        {
            TryExecute(() =>
            {
                var collection = new CWSI.ResultCollection();

                // When a plant path separator is configured, only its first character is passed to
                // the device.
                foreach (var resultListItem in string.IsNullOrEmpty(Calibrator.PlantPathSeparator)
                    ? _calibratorUpload.GetResultsList()
                    : _calibratorUpload.GetResultsList(Calibrator.PlantPathSeparator.ToCharArray()[0]))
                {
                    // List items without results are instruments only.
                    var resultItem = _resultAdapter.Adapt(resultListItem);
                    if (resultItem == null)
                    {
                        continue;
                    }

                    var instrumentId = _instruments.GetInstrumentId(resultListItem);
                    // CreateOrGet can hand back a different id through its out parameter; that id,
                    // not the one from GetInstrumentId, is used for the cache and for the result
                    // id.
                    var instrumentInfo = _instruments.CreateOrGet(instrumentId, out instrumentId, out var instrumentAdded);
                    if (instrumentInfo.ResultList.DoesInstrumentExist(resultListItem, out var index))
                    {
                        // A known item is replaced in place, so it keeps its index and therefore
                        // the result id it had before.
                        instrumentInfo.ResultList[index] = resultListItem;
                    }
                    else
                    {
                        // The index is read before Add so that it equals the new item's position,
                        // for example 3 for a list that held 3 items.
                        index = instrumentInfo.ResultList.Count;
                        instrumentInfo.ResultList.Add(resultListItem);
                        instrumentInfo.CurrentInstrumentIndex = instrumentInfo.ResultList.GetCurrentInstrumentIndex();
                    }

                    if (instrumentAdded)
                    {
                        // An instrument that CreateOrGet reported as new is added to the cache;
                        // otherwise the cached entry is updated. Both calls are passed the list
                        // item.
                        _instruments.AddOrUpdate(instrumentId, instrumentInfo, resultListItem);
                    }
                    else
                    {
                        _instruments.Update(instrumentId, instrumentInfo, resultListItem);
                    }

                    // The id is built only after the cache holds the item, so FindResultListItem
                    // can resolve it at once.
                    resultItem.ResultId = CreateResultId(instrumentId, index);
                    collection.Items.Add(resultItem);
                }

                return collection;
            },
            out var response);

            return response;
        }

        public ICWSIResponse<CWSI.Result> GetResultById(string resultId)
        {
            TryExecute(() =>
            {
                var resultListItem = FindResultListItem(resultId);
                if (resultListItem == null)
                {
                    return null;
                }

                // The same separator rule as in the listing applies: the first character of a
                // configured plant path separator, or the overload without one.
                var ciResult = !string.IsNullOrEmpty(Calibrator.PlantPathSeparator)
                    ? _calibratorUpload.UploadResult(resultListItem, Calibrator.PlantPathSeparator.ToCharArray()[0])
                    : _calibratorUpload.UploadResult(resultListItem);

                var result = _resultAdapter.Adapt(ciResult);
                if (result != null)
                {
                    // The adapted result gets the id it was asked for.
                    result.ResultId = resultId;
                }

                return result;
            },
            out var response);

            return response;
        }

        /// <summary>
        /// Removes the result on the device; the instrument stays.
        /// </summary>
        public ICWSIResponse RemoveResultById(string resultId)
        {
            TryExecute(() =>
            {
                var resultListItem = FindResultListItem(resultId);
                if (resultListItem != null)
                {
                    _calibratorUpload.RemoveResult(resultListItem, false);
                }

                return resultListItem;
            },
            out var response);

            return Helpers.Response.New(response.Status);
        }

        private BxCi.ResultListItem FindResultListItem(string resultId)
        {
            var separator = resultId == null ? -1 : resultId.LastIndexOf(ResultIdSeparator);
            // For "a1.2": separator 2, index 2, cache key "a1". The ids "a1" and "a1.x", an
            // unknown instrument, and an index outside its ResultList all give null. The checks
            // short-circuit, so resultId is never dereferenced when it is null.
            if (separator < 0 || !int.TryParse(resultId.Substring(separator + 1), out var index)
                || !_instruments.TryGetValue(resultId.Substring(0, separator), out var instrumentInfo)
                || index < 0 || index >= instrumentInfo.ResultList.Count)
            {
                return null;
            }

            return instrumentInfo.ResultList[index];
        }
    }
}
