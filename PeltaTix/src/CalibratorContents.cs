/*
 * Holds a flat list of instrument and result items and answers questions about how they link to
 * each other. Items refer to one another by file key, and only within the same path. Every lookup
 * is a linear scan of _items that matches the item type, the first four bytes of the key and the
 * path. Result chains are walked forward through newer-result links, and instrument chains are
 * walked backward through older-instrument links. GetInstrumentForResult joins the two by matching
 * an instrument's newest-result link to the end of a result chain. It also writes version numbers
 * and an original key onto the instruments it walks, so those fields depend on which lookups have
 * already run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaTix
{
    public sealed class CalibratorContents
    {
        /// <summary>
        /// Callers fill this through Items, and its order matters because every lookup returns the
        /// first match.
        /// </summary>
        List<ContentsItemBase> _items;

        //-----------------------------------------------------------------
        public CalibratorContents()
        {
            _items = new List<ContentsItemBase>();
        }

        //-----------------------------------------------------------------
        public List<ContentsItemBase> Items
        {
            // Returns the live list, not a copy, so items added through it are seen by every later
            // query.
            get { return _items; }
        }

        //-----------------------------------------------------------------
        public ContentsItemResult[] GetResultChainStartPoints()
        {
            // A result starts a chain when it has no older link, or when it has one but
            // File.IsResultCombined returns false for its current_save_type; both kinds are
            // returned.
            List<ContentsItemResult> lsRslt = new List<ContentsItemResult>();
            foreach (ContentsItemBase cib in _items)
            {
                if (cib is ContentsItemResult)
                {
                    // IsResultCombined takes a byte array, so the single save-type byte is wrapped
                    // in a one-element array.
                    byte[] combine = new byte[] { (cib as ContentsItemResult).Result.ResultGeneralInfo.current_save_type };
                    if ((cib as ContentsItemResult).Result.LinkOlderResult == null)
                    {
                        lsRslt.Add(cib as ContentsItemResult);
                    }
                    else if (!File.IsResultCombined(combine))
                    {
                        lsRslt.Add(cib as ContentsItemResult);
                    }
                }
            }
            return lsRslt.ToArray();
        }

        //-----------------------------------------------------------------
        public ContentsItemResult[] GetResultChain(ContentsItemResult sp)
        {
            // Collects sp, then each newer result reached through LinkNewerResult on sp's own
            // path, in order from oldest to newest.
            List<ContentsItemResult> lsRslt = new List<ContentsItemResult>();

            lsRslt.Add(sp);
            ContentsItemResult child = sp;
            while (child.Result.LinkNewerResult != null)
            {
                ContentsItemResult crslt = GetResult(child.Path, child.Result.LinkNewerResult);
                // A newer result that is missing from the items ends the chain.
                if (crslt == null) { break; }
                byte[] combine = new byte[] { crslt.Result.ResultGeneralInfo.current_save_type };
                // A newer result that links to an instrument and is not combined stops the walk
                // before it is added, so it is left to begin its own chain.
                if (crslt != null && crslt.Result != null && crslt.Result.LinkNewestInstrument != null && !File.IsResultCombined(combine)) { break; }
                child = GetResult(child.Path, child.Result.LinkNewerResult);
                lsRslt.Add(child);
            }

            // For example, with A -> B -> C where C links to an instrument and is not combined,
            // the result is [A, B].
            return lsRslt.ToArray();
        }
        //-----------------------------------------------------------------
        public ContentsItemInstrument GetInstrumentForResult(ContentsItemResult rslt)
        {
            // Finds the instrument item named by rslt's LinkNewestInstrument on the same path,
            // then searches that instrument's chain of older versions for the one whose
            // LinkNewestResult is the last result reachable from rslt.
            foreach (ContentsItemBase cib in _items)
            {
                if (cib is ContentsItemInstrument && rslt != null && KeysEquals(cib.FileKey, rslt.Result.LinkNewestInstrument) && cib.Path == rslt.Path)
                {
                    // Building the chain also sets InstrumentVersion and OriginalInstrumentFileKey
                    // on every instrument in it.
                    ContentsItemInstrument[] instrs = GetInstrumentChain(cib as ContentsItemInstrument);
                    // This is null when a newer link in the result chain cannot be found, and then
                    // no instrument in the chain can match.
                    ContentsItemResult newestRslt = GetNewestResult(rslt);

                    foreach (ContentsItemInstrument i in instrs)
                    {
                        if (newestRslt != null && i.Instrument.LinkNewestResult != null && KeysEquals(i.Instrument.LinkNewestResult, newestRslt.FileKey))
                        {
                            return i;
                        }
                    }
                }
            }
            // Null when rslt is null, when no instrument has the linked key on that path, or when
            // no version in the chain links to the newest result.
            return null;
        }

        //-----------------------------------------------------------------
        public ContentsItemInstrument GetInstrumentForCurrentResult(ContentsItemResult rslt)
        {
            // Unlike GetInstrumentForResult, this returns the directly linked instrument without
            // walking either chain or setting any version fields.
            foreach (ContentsItemBase cib in _items)
            {
                if (cib is ContentsItemInstrument && rslt != null && 
                    rslt.Result != null && rslt.Result.LinkNewestInstrument != null && 
                    KeysEquals(cib.FileKey, rslt.Result.LinkNewestInstrument) && 
                    cib.Path == rslt.Path)
                {
                    return cib as ContentsItemInstrument;
                }
            }
            // Null when rslt, its Result or its instrument link is null, or when no instrument on
            // the same path has that key.
            return null;
        }

        //-----------------------------------------------------------------
        public ContentsItemResult GetResult(string path, byte[] rsltID)
        {
            // Returns the first result item whose key matches rsltID in its first four bytes and
            // whose path equals path, or null if there is none.
            foreach (ContentsItemBase cib in _items)
            {
                if (cib is ContentsItemResult && KeysEquals(cib.FileKey, rsltID) && cib.Path == path)
                {
                    return cib as ContentsItemResult;
                }
            }
            return null;
        }

        //-----------------------------------------------------------------
        public ContentsItemInstrument[] GetUncalibratedInstruments()
        {
            List<ContentsItemInstrument> lsInstr = new List<ContentsItemInstrument>();
            foreach (ContentsItemBase cib in _items)
            {
                // An instrument counts as uncalibrated when it is the newest version (it has no
                // newer link) and has no result linked to it.
                if (cib is ContentsItemInstrument && (cib as ContentsItemInstrument).Instrument.LinkNewerInstrument == null && (cib as ContentsItemInstrument).Instrument.LinkNewestResult == null)
                {
                    lsInstr.Add(cib as ContentsItemInstrument);
                }
            }
            return lsInstr.ToArray();
        }

        //-----------------------------------------------------------------
        public bool InstrumentHasResults(string positionID, string deviceID, int channelIndex)
        {
            // Each result is resolved to the instrument it links to directly, and the check passes
            // as soon as one such instrument has the given device and channel.
            foreach (ContentsItemBase cib in _items)
            {
                // Every result is checked; a result with no matching device is skipped.
                if (cib is ContentsItemResult)
                {
                    ContentsItemInstrument cii = GetInstrumentForCurrentResult(cib as ContentsItemResult);
                    if (cii == null) { continue; }
                    // A null or empty positionID means position is ignored; otherwise PositionID
                    // must also match exactly.
                    if (String.IsNullOrEmpty(positionID))
                    {
                        if (cii.Instrument.DeviceID == deviceID && cii.Instrument.ChannelIndex == channelIndex && cib.Path == cii.Path)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (cii.Instrument.PositionID == positionID && cii.Instrument.DeviceID == deviceID && cii.Instrument.ChannelIndex == channelIndex && cib.Path == cii.Path)
                        {
                            return true;
                        }
                    }
                }

            }
            return false;
        }

        //-----------------------------------------------------------------
        private ContentsItemInstrument[] GetInstrumentChain(ContentsItemInstrument cii)
        {
            if (cii == null)
            {
                throw new ArgumentNullException("cii");
            }

            List<ContentsItemInstrument> lsII = new List<ContentsItemInstrument>();
            // Versions count backward from the starting instrument: for C -> B -> A (newer to
            // older), C gets 0, B gets 1 and A gets 2.
            int ver = 0;
            cii.InstrumentVersion = ver++;
            lsII.Add(cii);
            ContentsItemInstrument child = cii;
            while (child != null && child.Instrument.LinkOlderInstrument != null)
            {
                child = GetInstrument(child.Path, child.Instrument.LinkOlderInstrument);
                // A missing older instrument ends the walk, because child becomes null and the
                // loop stops.
                if (child != null)
                {
                    child.InstrumentVersion = ver++;
                    lsII.Add(child);
                }
            }

            // Only the oldest instrument can lack an older link, so origIFK is its key when the
            // walk reaches it and stays null when the walk stopped at a missing link. Every
            // instrument in the list then gets that same value.
            byte[] origIFK = null;
            foreach (ContentsItemInstrument cii3 in lsII)
                if (cii3.IsOriginalInstrument()) { origIFK = cii3.FileKey; }
            foreach (ContentsItemInstrument cii3 in lsII) { cii3.OriginalInstrumentFileKey = origIFK; }

            return lsII.ToArray();
        }

        //-----------------------------------------------------------------
        private ContentsItemResult GetNewestResult(ContentsItemResult rslt)
        {
            // When nothing is newer, rslt itself is the newest result.
            if (rslt.Result.LinkNewerResult == null)
            {
                return rslt;
            }
            ContentsItemResult crslt = rslt;
            while (crslt != null && crslt.Result.LinkNewerResult != null)
            {
                // Looks up newer results on the starting result's path, since links only resolve
                // within one path. A broken newer link gives null.
                crslt = GetResult(rslt.Path, crslt.Result.LinkNewerResult);
            }
            // For A -> B -> C this returns C; if B's newer link cannot be found, it returns null
            // rather than B.
            return crslt;
        }

        //-----------------------------------------------------------------
        public ContentsItemInstrument GetInstrument(string path, byte[] instrID)
        {
            // Same matching as GetResult, but for instrument items.
            foreach (ContentsItemBase cib in _items)
            {
                if (cib is ContentsItemInstrument && KeysEquals(cib.FileKey, instrID) && cib.Path == path)
                {
                    return cib as ContentsItemInstrument;
                }
            }
            return null;
        }

        //-----------------------------------------------------------------
        private ContentsItemInstrument[] GetInstruments(string path, string sPositionID, string sDeviceID, int iChannelIndex)
        {
            List<ContentsItemInstrument> lsII = new List<ContentsItemInstrument>();
            foreach (ContentsItemBase cib in _items)
            {
                if (cib is ContentsItemInstrument)
                {
                    // Only a null sPositionID skips the position check; an empty string must match
                    // PositionID exactly, unlike in InstrumentHasResults.
                    if (sPositionID == null)
                    {
                        if ((cib as ContentsItemInstrument).Instrument.DeviceID == sDeviceID && (cib as ContentsItemInstrument).Instrument.ChannelIndex == iChannelIndex && cib.Path == path)
                        {
                            lsII.Add(cib as ContentsItemInstrument);
                        }
                    }
                    else
                    {
                        if ((cib as ContentsItemInstrument).Instrument.PositionID == sPositionID && (cib as ContentsItemInstrument).Instrument.DeviceID == sDeviceID && (cib as ContentsItemInstrument).Instrument.ChannelIndex == iChannelIndex && cib.Path == path)
                        {
                            lsII.Add(cib as ContentsItemInstrument);
                        }
                    }
                }
            }
            return lsII.ToArray();
        }

        /// <summary>
        /// Get current instrument, that has no newer instrument
        /// </summary>
        //-----------------------------------------------------------------
        public ContentsItemInstrument GetCurrentInstrument(string path, string sPositionID, string sDeviceID, int iChannelIndex)
        {
            // Returns the first matching instrument in item order that has no newer link, so if
            // several qualify, the earliest in _items wins.
            foreach (ContentsItemInstrument i in GetInstruments(path, sPositionID, sDeviceID, iChannelIndex))
            {
                if (i.Instrument.LinkNewerInstrument == null)
                {
                    return i;
                }
            }
            return null;
        }

        //-----------------------------------------------------------------
        private bool KeysEquals(byte[] key1, byte[] key2)
        {
            // Compares only the first four bytes, so keys that differ after them count as equal.
            // Both arrays must hold at least four bytes, or an IndexOutOfRangeException is thrown.
            if (key1[0] != key2[0])
            {
                return false;
            }
            if (key1[1] != key2[1])
            {
                return false;
            }
            if (key1[2] != key2[2])
            {
                return false;
            }
            if (key1[3] != key2[3])
            {
                return false;
            }
            return true;
        }
    }
}
