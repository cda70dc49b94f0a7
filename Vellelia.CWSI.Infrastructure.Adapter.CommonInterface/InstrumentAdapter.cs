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

            return new Bx.Instrument
            {
                PositionID = instrument.PositionId,
                DeviceID = instrument.DeviceId,
                FunctionName = instrument.FunctionName,
                DeviceSerialNumber = instrument.DeviceSerialNumber,
                PositionPath = instrument.PositionPath
            };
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
                PositionPath = instrument.PositionPath
            };
        }

        public Cwsi.Instrument Adapt(Bx.Result result)
        {
            return result == null ? null : Adapt(result.Instrument);
        }
    }
}
