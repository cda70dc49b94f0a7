/*
 * Public switch states, where zero is unknown, 1 is closed and 2 is open.
 */
namespace TorlaRex.MC6Data.Constants {
    public enum switch_states {
        SWITCH_UNKNOWN = 0,
        SWITCH_CLOSED = 1,
        SWITCH_OPEN = 2
    }
}
