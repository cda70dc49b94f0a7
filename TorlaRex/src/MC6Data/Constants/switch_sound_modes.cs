/*
 * Byte codes for when a switch makes a sound: never, on open, on closed, on change; SS_MAX is 4.
 */
namespace TorlaRex.MC6Data.Constants {
    internal enum switch_sound_modes : byte {
        SS_NO_SOUND = 0,
        SS_OPEN = 1,
        SS_CLOSED = 2,
        SS_CHANGED = 3,
        SS_MAX = 4
    }
}
