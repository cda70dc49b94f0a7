/*
 * Converts instruments both ways between Bx.Instrument and the CWSI entity. The entity carries
 * five flat fields plus the whole driver object as XmlSerializer text in InstrumentXml. Toward
 * CWSI, the flat fields are copied and the object is serialized. Toward the driver, the XML is
 * deserialized first and the flat fields are laid over it, so members beyond those five come back
 * as far as XmlSerializer wrote them. ResultAdapter also uses ToXml for whole results.
 */
using System.IO;
using System.Xml.Serialization;
using Bx = global::BxCommonInterface;
using Cwsi = Vellelia.CWSI.Domain.ClientApi.Entities;

namespace Vellelia.CWSI.Infrastructure.Adapter.CommonInterface
{
    public interface IInstrumentAdapter
    {
        Bx.Instrument Adapt(Cwsi.Instrument instrument);

        Cwsi.Instrument Adapt(Bx.Instrument instrument);

        /// <summary>
        /// The instrument of an uploaded result.
        /// </summary>
        Cwsi.Instrument Adapt(Bx.Result result);
    }

    internal class InstrumentAdapter : IInstrumentAdapter
    {
        public Bx.Instrument Adapt(Cwsi.Instrument instrument)
        {
            if (instrument == null)
            {
                return null;
            }

            // The flat fields, where set, override those of the definition.
            var ciInstrument = FromXml<Bx.Instrument>(instrument.InstrumentXml) ?? new Bx.Instrument();
            // A null flat field keeps the XML's value, or the fresh object's default, so these
            // fields cannot be cleared this way. Example: PositionId null with PositionID "P1" in
            // the XML gives "P1".
            ciInstrument.PositionID = instrument.PositionId ?? ciInstrument.PositionID;
            ciInstrument.DeviceID = instrument.DeviceId ?? ciInstrument.DeviceID;
            ciInstrument.FunctionName = instrument.FunctionName ?? ciInstrument.FunctionName;
            ciInstrument.DeviceSerialNumber = instrument.DeviceSerialNumber ?? ciInstrument.DeviceSerialNumber;
            ciInstrument.PositionPath = instrument.PositionPath ?? ciInstrument.PositionPath;
            return ciInstrument;
        }

        public Cwsi.Instrument Adapt(Bx.Instrument instrument)
        {
            if (instrument == null)
            {
                return null;
            }

            return new Cwsi.Instrument
            {
                PositionId = instrument.PositionID,
                DeviceId = instrument.DeviceID,
                FunctionName = instrument.FunctionName,
                DeviceSerialNumber = instrument.DeviceSerialNumber,
                PositionPath = instrument.PositionPath,
                InstrumentXml = ToXml(instrument)
            };
        }

        public Cwsi.Instrument Adapt(Bx.Result result)
        {
            // A result whose Instrument is null also gives null, through the null check of the
            // overload it calls.
            return result == null ? null : Adapt(result.Instrument);
        }

        /// <summary>
        /// The object graph in XmlSerializer form, as its declared type T (subclasses included).
        /// </summary>
        internal static string ToXml<T>(T graph)
        {
            var writer = new StringWriter();
            new XmlSerializer(typeof(T)).Serialize(writer, graph);
            return writer.ToString();
        }

        internal static T FromXml<T>(string xml) where T : class
        {
            // Null or empty text gives null, which lets Adapt fall back to a new Bx.Instrument.
            // Malformed XML makes the serializer throw InvalidOperationException.
            return string.IsNullOrEmpty(xml) ? null : (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(xml));
        }
    }
}
