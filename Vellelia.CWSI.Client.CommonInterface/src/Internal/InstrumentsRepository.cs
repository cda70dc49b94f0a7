/*
 * Serves instrument requests against a connected calibrator by pairing its upload and download
 * interfaces with a dictionary that maps instrument ids to InstrumentInfo. Reads from the
 * calibrator pass through CreateInstrumentCollectionItem, which fills that dictionary, so
 * GetInstruments, AddInstrument or DoesInstrumentExist must have seen an instrument before
 * GetInstrumentById, UpdateInstrument or RemoveInstrumentById can find its id. Each public call
 * runs its calibrator work inside TryExecute, which supplies the response. When
 * Calibrator.PlantPathSeparator is non-empty, its first character is passed on as the plant path
 * separator. Updates and removals act only on entries whose version is current.
 */
using System;
using System.Collections.Concurrent;
using Vellelia.CWSI.Domain.ClientApi;
using Vellelia.CWSI.Domain.ClientApi.Interfaces;
using Vellelia.CWSI.Infrastructure.Adapter.CommonInterface;
using Vellelia.CWSI.Client.CommonInterface.Internal.Extensions;
using BxCi = global::BxCommonInterface;

namespace Vellelia.CWSI.Client.CommonInterface.Internal
{
    using CommonApi = Vellelia.CWSI.Domain.CommonApi;
    using CWSI = Vellelia.CWSI.Domain.ClientApi.Entities;

    internal class InstrumentsRepository : CalibratorConnection, IInstrumentRepository
    {
        private readonly BxCi.ICalibratorDownload _calibratorDownload;
        private readonly BxCi.ICalibratorUpload _calibratorUpload;
        /// <summary>
        /// Passed in rather than created here, so the caller decides which other code shares it;
        /// keyed by instrument id.
        /// </summary>
        private readonly ConcurrentDictionary<string, InstrumentInfo> _instruments;
        private readonly IInstrumentAdapter _instrumentAdapter;
        private readonly IResultAdapter _resultAdapter;

        public InstrumentsRepository(BxCi.ICalibratorDownload calibratorDownload, BxCi.ICalibratorUpload calibratorUpload, ICalibrator calibrator, ConcurrentDictionary<string, InstrumentInfo> instruments)
            : base(calibrator)
        {
            _calibratorDownload = Helpers.Check.NotNull(calibratorDownload, nameof(calibratorDownload));
            _calibratorUpload = Helpers.Check.NotNull(calibratorUpload, nameof(calibratorUpload));
            _instruments = Helpers.Check.NotNull(instruments, nameof(instruments));
            _instrumentAdapter = CommonInterfaceAdapterFactory.GetInstrumentAdapter();
            _resultAdapter = CommonInterfaceAdapterFactory.GetResultAdapter();
        }

        /// <summary>
        /// Rebuilds the list from the calibrator's results list on every call; each entry is also
        /// recorded or refreshed in _instruments as a side effect.
        /// </summary>
        public ICWSIResponse<CWSI.InstrumentCollection> GetInstruments()
        {
            TryExecute(() =>
            {
                var collection = new CWSI.InstrumentCollection();

                // Only the first character of PlantPathSeparator is used; for example a setting of
                // "/." passes '/'. A null or empty setting selects the overload without a
                // separator.
                foreach (var resultsListItem in string.IsNullOrEmpty(Calibrator.PlantPathSeparator)
                    ? _calibratorUpload.GetResultsList()
                    : _calibratorUpload.GetResultsList(Calibrator.PlantPathSeparator.ToCharArray()[0]))
                {
                    CWSI.InstrumentCollectionItem item = CreateInstrumentCollectionItem(resultsListItem);

                    collection.Items.Add(item);
                }

                return collection;
            },
            out var response);

            return response;
        }

        /// <summary>
        /// Uploads the full instrument for the cached entry marked current and stamps it with the
        /// requested id, so the caller gets back the id it asked with; an unknown id makes the
        /// lambda return null and leaves the status to TryExecute.
        /// </summary>
        public ICWSIResponse<CWSI.Instrument> GetInstrumentById(string instrumentId)
        {
            TryExecute(() =>
            {
                if (_instruments.TryGetValue(instrumentId, out var info))
                {
                    var ciResult = !string.IsNullOrEmpty(Calibrator.PlantPathSeparator)
                        ? _calibratorUpload.UploadResult(info.CurrentResultListItem, Calibrator.PlantPathSeparator.ToCharArray()[0])
                        : _calibratorUpload.UploadResult(info.CurrentResultListItem);

                    var instrument = _instrumentAdapter.Adapt(ciResult);

                    if (instrument != null)
                    {
                        instrument.InstrumentId = instrumentId;
                    }

                    return instrument;
                }
                return null;
            },
            out var response);

            return response;
        }

        /// <summary>
        /// Writes a new instrument to the calibrator and returns its collection item; a null from
        /// the adapter means the input could not be converted, and nothing is sent.
        /// </summary>
        public ICWSIResponse<CWSI.InstrumentCollectionItem> AddInstrument(CWSI.Instrument instrument)
        {
            TryExecute(() =>
            {
                var ciInstrument = _instrumentAdapter.Adapt(instrument);
                if (ciInstrument == null)
                {
                    return null;
                }

                if (!string.IsNullOrEmpty(Calibrator.PlantPathSeparator))
                {
                    ciInstrument.PositionPathSeparator = Calibrator.PlantPathSeparator.ToCharArray()[0];
                }

                CWSI.InstrumentCollectionItem collectionItem;

                // With Calibrator.FcIntf set, the download overload that yields no results-list
                // item is used, so the returned item is empty: it gets no InstrumentId and
                // _instruments is not updated.
                if (Calibrator.FcIntf != null)
                {
                    _calibratorDownload.DownloadInstrument(ciInstrument);
                    collectionItem = new CWSI.InstrumentCollectionItem();
                }
                else
                {
                    _calibratorDownload.DownloadInstrument(ciInstrument, out var resultsListItem);

                    collectionItem = CreateInstrumentCollectionItem(resultsListItem);
                }

                return collectionItem;
            },
            out var response);

            // A null result reported as NotFound comes from rejected input or from no item being
            // created, so it is recast as BadRequest with a message.
            if (response.DtoResult == null && response.Status.Code == CommonApi.Entities.HttpStatusCode.NotFound)
            {
                response.Status.Code = CommonApi.Entities.HttpStatusCode.BadRequest;
                response.Status.Message = "Invalid/Unsupported instrument data";
            }

            return response;
        }

        /// <summary>
        /// Argument, lookup, current-version and conversion checks all run before any calibrator
        /// call, so each failure returns its own status without touching the device.
        /// </summary>
        public ICWSIResponse UpdateInstrument(string instrumentId, CWSI.Instrument instrument)
        {
            if (string.IsNullOrWhiteSpace(instrumentId) || instrument == null)
            {
                return new CWSIResponse(new CommonApi.Entities.Status { Code = CommonApi.Entities.HttpStatusCode.BadRequest, Message = "instrumentId and/or instrument can't be null" });
            }

            if (!_instruments.TryGetValue(instrumentId, out var instrumentInfo))
            {
                return new CWSIResponse(new CommonApi.Entities.Status { Code = CommonApi.Entities.HttpStatusCode.NotFound, Message = "instrument not found" });
            }

            if (!instrumentInfo.CurrentResultListItem.InstrumentVersion.IsCurrent())
            {
                return new CWSIResponse(new CommonApi.Entities.Status { Code = CommonApi.Entities.HttpStatusCode.BadRequest, Message = "Only current instrument can be updated" });
            }

            var ciInstrument = _instrumentAdapter.Adapt(instrument);
            if (ciInstrument == null)
            {
                return new CWSIResponse(new CommonApi.Entities.Status { Code = CommonApi.Entities.HttpStatusCode.BadRequest, Message = "Invalid/Unsupported instrument data" });
            }

            TryExecute(() =>
            {
                if (!string.IsNullOrEmpty(Calibrator.PlantPathSeparator))
                {
                    ciInstrument.PositionPathSeparator = Calibrator.PlantPathSeparator.ToCharArray()[0];
                }

                // The cached current entry tells the calibrator which stored instrument to
                // overwrite; the cache itself is left unchanged by this method.
                _calibratorDownload.UpdateInstrument(ciInstrument, instrumentInfo.CurrentResultListItem);
            },
            out var response);

            return response;
        }

        /// <summary>
        /// Removes from the calibrator every cached entry whose version is current, then empties
        /// the cache, dropping non-current entries too; instruments never read into _instruments
        /// are not removed.
        /// </summary>
        public ICWSIResponse RemoveInstruments()
        {
            TryExecute(() =>
            {
                foreach (var value in _instruments.Values)
                {
                    foreach (BxCi.ResultListItem item in value.ResultList)
                    {
                        if (item.InstrumentVersion.IsCurrent())
                        {
                            _calibratorDownload.RemoveInstrument(item);
                        }
                    }
                }

                // If any removal throws, the lambda stops before this line, so the cache still
                // holds every entry, including ones already removed from the calibrator.
                _instruments.Clear();
            },
            out var response);

            return response;
        }

        public ICWSIResponse RemoveInstrumentById(string instrumentId)
        {
            if (string.IsNullOrWhiteSpace(instrumentId))
            {
                return new CWSIResponse(new CommonApi.Entities.Status { Code = CommonApi.Entities.HttpStatusCode.BadRequest, Message = "instrumentId can't be null" });
            }

            if (!_instruments.TryGetValue(instrumentId, out var instrumentInfo))
            {
                return new CWSIResponse(new CommonApi.Entities.Status { Code = CommonApi.Entities.HttpStatusCode.NotFound, Message = "instrument not found" });
            }

            if (!instrumentInfo.CurrentResultListItem.InstrumentVersion.IsCurrent())
            {
                return new CWSIResponse(new CommonApi.Entities.Status { Code = CommonApi.Entities.HttpStatusCode.BadRequest, Message = "Only current instrument can be removed, history will also be deleted" });
            }

            TryExecute(() =>
            {
                _calibratorDownload.RemoveInstrument(instrumentInfo.CurrentResultListItem);
                // The id leaves the cache only after the calibrator removal returns, so a failed
                // removal keeps the id findable.
                _instruments.TryRemove(instrumentId, out instrumentInfo);
            },
            out var response);

            return response;
        }

        /// <summary>
        /// Asks the calibrator whether an instrument matching the given data exists; on a match,
        /// the matching results-list entry is cached through CreateInstrumentCollectionItem so the
        /// returned instrument carries a usable InstrumentId.
        /// </summary>
        public ICWSIResponse<CWSI.Instrument> DoesInstrumentExist(CWSI.Instrument instrument)
        {
            TryExecute(() =>
            {
                var ciInstrument = _instrumentAdapter.Adapt(instrument);
                if (!string.IsNullOrEmpty(Calibrator.PlantPathSeparator))
                {
                    ciInstrument.PositionPathSeparator = Calibrator.PlantPathSeparator.ToCharArray()[0];
                }

                var inst = _calibratorDownload.IfInstrumentExistsInCalibrator(ciInstrument, out var resultsListItem);
                // No match makes the lambda return null, leaving the status to TryExecute.
                if (inst == null)
                {
                    return null;
                }

                var collectionItem = CreateInstrumentCollectionItem(resultsListItem);
                var sensor = _instrumentAdapter.Adapt(inst);
                sensor.InstrumentId = collectionItem.InstrumentId;

                return sensor;
            },
            out var response);

            return response;
        }

        public ICWSIResponse DoesInstrumentWithResultExist(CWSI.Instrument instrument)
        {
            TryExecute(() =>
            {
                var ciInstrument = _instrumentAdapter.Adapt(instrument);
                if (!string.IsNullOrEmpty(Calibrator.PlantPathSeparator))
                {
                    ciInstrument.PositionPathSeparator = Calibrator.PlantPathSeparator.ToCharArray()[0];
                }

                // The bool travels wrapped in Helpers.Ref; below, a null DtoResult means no value
                // came back, and the status from TryExecute is returned as it is.
                return new Helpers.Ref<bool>(_calibratorDownload.InstrumentHasResults(ciInstrument));
            },
            out var response);

            if (response.DtoResult == null)
            {
                return Helpers.Response.New(response.Status);
            }

            // True maps to Ok and false to NotFound, with no message in either case.
            return Helpers.Response.New(new CommonApi.Entities.Status
            {
                Code = response.DtoResult.Value ? CommonApi.Entities.HttpStatusCode.Ok : CommonApi.Entities.HttpStatusCode.NotFound,
            });
        }

        public ICWSIResponse RefreshInstrumentListInCalibrator()
        {
            TryExecute(() =>
            {
                // Passes straight to the download interface; no cache entries are changed.
                _calibratorDownload.UpdateInstrumentListInCalibrator();
            },
            out var response);

            return response;
        }

        /// <summary>
        /// Converts one results-list entry into a collection item and records it in _instruments
        /// under the id derived from that entry, returning null for a null entry. Entries with a
        /// result get a ResultId built from the instrument id and the entry's position in that
        /// instrument's ResultList.
        /// </summary>
        private CWSI.InstrumentCollectionItem CreateInstrumentCollectionItem(BxCi.ResultListItem resultListItem)
        {
            if (resultListItem == null)
            {
                return null;
            }

            // Create a new collection item and set the known values.
            CWSI.InstrumentCollectionItem collectionItem = new CWSI.InstrumentCollectionItem
            {
                DeviceId = resultListItem.DeviceID,
                PositionId = resultListItem.PositionID,
                InstrumentKey = Convert.ToBase64String(resultListItem.Key),
                PositionPath = resultListItem.PositionPath,
                FunctionName = resultListItem.FunctionName
            };

            // A null from the result adapter sends the entry down the branch for entries without
            // results.
            var resultItem = _resultAdapter.Adapt(resultListItem);

            var instrumentId = _instruments.GetInstrumentId(resultListItem);
            // CreateOrGet can hand back a different instrumentId through its out parameter, and
            // instrumentAdded records whether a new InstrumentInfo was made, which picks
            // AddOrUpdate or Update at the end.
            var instrumentInfo = _instruments.CreateOrGet(instrumentId, out instrumentId, out var instrumentAdded);

            if (resultItem != null)
            {
                // A known entry keeps its index, so its ResultId stays the same and the stored
                // item is replaced with the fresh copy.
                if (instrumentInfo.ResultList.DoesInstrumentExist(resultListItem, out var instrumentIndex))
                {
                    resultItem.ResultId = ResultsRepository.CreateResultId(instrumentId, instrumentIndex);
                    instrumentInfo.ResultList[instrumentIndex] = resultListItem;
                }
                else
                {
                    // The new entry's index equals the count before Add; for example, with two
                    // entries stored the new one becomes index 2. Adding can change which version
                    // is current, so the current index is recomputed.
                    var resultId = instrumentInfo.ResultList.Count;
                    resultItem.ResultId = ResultsRepository.CreateResultId(instrumentId, resultId);
                    instrumentInfo.ResultList.Add(resultListItem);
                    instrumentInfo.CurrentInstrumentIndex = instrumentInfo.ResultList.GetCurrentInstrumentIndex();
                }

                collectionItem.Results.Add(resultItem);
            }
            else
            {
                // Only store new instrument or instrument versions if it does not have results.
                if (!instrumentInfo.ResultList.DoesInstrumentExist(resultListItem, out var _))
                {
                    instrumentInfo.ResultList.Add(resultListItem);
                    instrumentInfo.CurrentInstrumentIndex = instrumentInfo.ResultList.GetCurrentInstrumentIndex();
                }
            }

            // Both paths write the InstrumentInfo back under the possibly reassigned instrumentId,
            // together with the entry just processed.
            if (instrumentAdded)
            {
                _instruments.AddOrUpdate(instrumentId, instrumentInfo, resultListItem);
            }
            else
            {
                _instruments.Update(instrumentId, instrumentInfo, resultListItem);
            }
            // Since CommonInterface works with version numbers we need to store all instruments
            // and enumerate them to see if an instrument already exist.

            collectionItem.InstrumentId = instrumentId;
            return collectionItem;
        }
    }
}
