/*
 * Byte codes for the layout of sensor data. Codes 0 through 16 form the integer-factor range, and
 * each reverse-function code has a _DOWN partner one higher (28 and 29, 30 and 31).
 */
namespace TorlaRex.MC6Data.Constants {
    internal enum sensor_data_structure_types : byte {
        fFactorIntegerData = 0,
        fFactorIntegerDataLast = fFactorIntegerData + 16,
        fFactorFloatData = 26,
        fFactorDoubleData = 27,
        fDirectCalcReverseFn = 28,
        fDirectCalcReverseFn_DOWN = fDirectCalcReverseFn + 1,
        fAlwaysSolveReverseFn = 30,
        fAlwaysSolveReverseFn_DOWN = fAlwaysSolveReverseFn + 1,
    }
}
