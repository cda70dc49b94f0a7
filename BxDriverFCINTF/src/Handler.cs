/*
 * Keeps, for each calibrator, a record that maps each storage location returned by the device to
 * the Instrument downloaded there. The record is a Package serialized as XML and held in the
 * caller's ICallback user-defined data under the key manufacturer:model:serial, for example
 * M:X:123. StoreInstrument rewrites it on each download, and RemoveAllInstruments deletes it.
 * RetrieveInstrument reads it through a static cache that StoreInstrument, RemoveAllInstruments
 * and ResetCache clear, so reads reflect the latest write.
 */
using System;
using System.Collections.Generic;
using BxCommonInterface;
using System.IO;
using System.Xml.Serialization;


namespace BxDriverFCINTF
{
    static public class Handler
    {
        /// <summary>
        /// Shared by every caller in the process and not keyed by calibrator. Clearing it in
        /// Driver.Open stops one calibrator's record from being served for another.
        /// </summary>
        private static Package m_packageCache = null;

        public static void ResetCache()
        {
            m_packageCache = null;
        }

        public static void StoreInstrument(Instrument instrument, string manufacturer, string model, string serialNumber, string locationInCalibrator, ICallback callback)
        {
            string key = manufacturer + ":" + model + ":" + serialNumber;
            // The data is read fresh on each call rather than through the cache, and the cache is
            // cleared once the data is stored.
            string result = callback.GetUserDefinedData(key);

            XmlSerializer serializer;

            Package package;
            InstrumentEntry ie;

            // Missing or empty data starts an empty package.
            if (result == null || result == "")
            {
                package = new Package();
            }
            else
            {
                serializer = new XmlSerializer(typeof(Package));
                package = (Package)serializer.Deserialize(new StringReader(result));
            }


            // Downloading to a location already in the package replaces its instrument instead of
            // adding a second entry.
            ie = package.FindInstrumentEntity(locationInCalibrator);

            if (ie == null)
            {
                ie = new InstrumentEntry();
                ie.LocationInCalibrator = locationInCalibrator;
                ie.Instrument = instrument;
                package.Entities.Add(ie);
            }
            else
            {
                ie.Instrument = instrument;
            }

            serializer = new XmlSerializer(package.GetType());
            StringWriter textWriter = new StringWriter();
            serializer.Serialize(textWriter, package);
            result = textWriter.ToString();


            callback.SetUserDefinedData(key, result);
            m_packageCache = null;
        }

        /// <summary>
        /// Returns null when no entry matches the location. The cache is loaded on the first call
        /// after a reset and reused until the next reset, so a different key within that span still
        /// reads the cached record.
        /// </summary>
        public static Instrument RetrieveInstrument(string manufacturer, string model, string serialNumber, string locationInCalibrator, ICallback callback)
        {
            string key = manufacturer + ":" + model + ":" + serialNumber;

            Instrument instrument = null;
            InstrumentEntry ie;

            if (m_packageCache == null)
            {
                string result = callback.GetUserDefinedData(key);
                //Does custom info exist?
                if (result == null || result == "")
                {
                    m_packageCache = new Package();
                }
                else
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(Package));
                    m_packageCache = (Package)(serializer.Deserialize(new System.IO.StringReader(result)));
                }
            }

            ie = m_packageCache.FindInstrumentEntity(locationInCalibrator);
            if (ie != null)
            {
                instrument = ie.Instrument;
            }

            return (instrument);
        }

        public static void RemoveAllInstruments(string manufacturer, string model, string serialNumber, ICallback callback)
        {
            string key = manufacturer + ":" + model + ":" + serialNumber;
            // Drops the whole mapping for this calibrator and clears the cache.
            callback.RemoveUserDefinedData(key);
            m_packageCache = null;
        }
    }


    #region Class Package
    /// <summary>
    /// Root object of the XML record; XmlSerializer writes its public entry list.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(InstrumentEntry))]
    public class Package 
    {
        public List<InstrumentEntry> Entities = new List<InstrumentEntry>();

        /// <summary>
        /// Returns the first entry whose location equals the given string by ordinal comparison, or
        /// null when none does.
        /// </summary>
        public InstrumentEntry FindInstrumentEntity(string locationInCalibrator)
        {
            foreach (InstrumentEntry entity in Entities)
            {
                if (entity.LocationInCalibrator == locationInCalibrator)
                {
                    return (entity);
                }
            }
            return (null);
        }
    }
    #endregion

    #region Class InstrumentEntry

    /// <summary>
    /// One location-to-instrument pair. Instrument must be serializable by XmlSerializer for the
    /// package to be stored.
    /// </summary>
    public class InstrumentEntry 
    {
        public string LocationInCalibrator;
        public Instrument Instrument;
    }
    #endregion
}
