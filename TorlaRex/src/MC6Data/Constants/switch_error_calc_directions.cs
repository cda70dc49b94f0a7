/*
 * Switch error directions are held as two disable bits: bit 0 disables down and bit 1 disables up.
 * Zero enables both directions, and 3 enables neither.
 */
namespace TorlaRex.MC6Data.Constants {
    public enum switch_error_calc_directions {
        SECD_INTERNAL_DOWN_DISABLED_BIT = 1,                                               // ...xxx1
        SECD_INTERNAL_UP_DISABLED_BIT = 2,                                                    // ..xxx1.
        SECD_UP_AND_DOWN_ENABLED = 0,
        SECD_UP_ENABLED_DOWN_DISABLED = SECD_INTERNAL_DOWN_DISABLED_BIT,
        SECD_UP_DISABLED_DOWN_ENABLED = SECD_INTERNAL_UP_DISABLED_BIT,
        SECD_NONE_ENABLED = ( SECD_INTERNAL_DOWN_DISABLED_BIT | SECD_INTERNAL_UP_DISABLED_BIT )
    }
}
