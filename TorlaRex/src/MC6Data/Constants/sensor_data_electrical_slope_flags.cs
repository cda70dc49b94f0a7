/*
 * Only the lowest bit of the byte sets the slope direction: 0 is up, 1 is down.
 */
namespace TorlaRex.MC6Data.Constants {
    internal enum sensor_data_electrical_slope_flags : byte {
        fElectricalSlopeUp = 0, // ....xxx0
        fElectricalSlopeDown = 1 // ...xxx1
    }
}
