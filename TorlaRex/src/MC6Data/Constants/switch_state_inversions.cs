/*
 * Public switch state inversion codes: normal is 0 and inverted is 3.
 */
namespace TorlaRex.MC6Data.Constants {
    public enum switch_state_inversions {
        SWITCH_STATE_NORMAL = 0,
        SWITCH_STATE_INVERTED = 3
    }
}
