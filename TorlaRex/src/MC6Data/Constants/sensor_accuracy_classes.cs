/*
 * Public sensor accuracy classes, numbered from exact at 0 to rough at 3.
 */
namespace TorlaRex.MC6Data.Constants {
    public enum sensor_accuracy_classes {
        SAC_EXACT = 0,
        SAC_STANDARD = 1,
        SAC_GOOD_TABLE = 2,
        SAC_ROUGH = 3
    }
}
