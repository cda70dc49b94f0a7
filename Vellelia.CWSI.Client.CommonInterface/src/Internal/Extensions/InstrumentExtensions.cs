using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Vellelia.CWSI.Client.CommonInterface.Internal.Helpers;
using BxCi = global::BxCommonInterface;

namespace Vellelia.CWSI.Client.CommonInterface.Internal.Extensions
{
    /// <summary>
    /// Instrument cache helpers. All versions of one instrument share the original instrument key;
    /// each version (and each result) has a key of its own.
    /// </summary>
    internal static class InstrumentExtensions
    {
        /// <summary>
        /// The id of the cached instrument that the list item is a version of, or null.
        /// </summary>
        internal static string GetInstrumentId(this ConcurrentDictionary<string, InstrumentInfo> instruments, BxCi.ResultListItem resultListItem)
        {
            return instruments.FirstOrDefault(i => i.Value.ResultList.Any(r => SameKey(r.OriginalInstrumentKey, resultListItem.OriginalInstrumentKey))).Key;
        }

        /// <summary>
        /// Returns the cached instrument of the id, or a new one under a new id (not yet added).
        /// </summary>
        internal static InstrumentInfo CreateOrGet(this ConcurrentDictionary<string, InstrumentInfo> instruments, string instrumentId, out string resultingId, out bool added)
        {
            InstrumentInfo instrumentInfo;
            if (instrumentId != null && instruments.TryGetValue(instrumentId, out instrumentInfo))
            {
                resultingId = instrumentId;
                added = false;
                return instrumentInfo;
            }

            resultingId = IdentityGenerator.GenerateNewIdentity();
            added = true;
            return new InstrumentInfo();
        }

        internal static void AddOrUpdate(this ConcurrentDictionary<string, InstrumentInfo> instruments, string instrumentId, InstrumentInfo instrumentInfo, BxCi.ResultListItem resultListItem)
        {
            instruments.AddOrUpdate(instrumentId, instrumentInfo, (id, existing) => instrumentInfo);
            SetCurrent(instrumentInfo, resultListItem);
        }

        internal static void Update(this ConcurrentDictionary<string, InstrumentInfo> instruments, string instrumentId, InstrumentInfo instrumentInfo, BxCi.ResultListItem resultListItem)
        {
            instruments[instrumentId] = instrumentInfo;
            SetCurrent(instrumentInfo, resultListItem);
        }

        /// <summary>
        /// Finds the version with the same key; index is -1 when there is none.
        /// </summary>
        internal static bool DoesInstrumentExist(this List<BxCi.ResultListItem> resultList, BxCi.ResultListItem resultListItem, out int index)
        {
            index = resultList.FindIndex(r => SameKey(r.Key, resultListItem.Key));
            return index >= 0;
        }

        /// <summary>
        /// The last current version; 0 when no version is current.
        /// </summary>
        internal static int GetCurrentInstrumentIndex(this List<BxCi.ResultListItem> resultList)
        {
            return System.Math.Max(0, resultList.FindLastIndex(IsCurrent));
        }

        /// <summary>
        /// A list item without version (drivers that keep one version per instrument) is current.
        /// </summary>
        private static bool IsCurrent(BxCi.ResultListItem resultListItem)
        {
            return resultListItem.InstrumentVersion == null || resultListItem.InstrumentVersion.IsCurrent();
        }

        private static void SetCurrent(InstrumentInfo instrumentInfo, BxCi.ResultListItem resultListItem)
        {
            var index = instrumentInfo.ResultList.IndexOf(resultListItem);
            if (index >= 0 && IsCurrent(resultListItem))
            {
                instrumentInfo.CurrentInstrumentIndex = index;
            }
        }

        /// <summary>
        /// Items without key never match.
        /// </summary>
        private static bool SameKey(byte[] a, byte[] b)
        {
            return a != null && b != null && a.SequenceEqual(b);
        }
    }
}
