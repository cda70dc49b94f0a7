/*
 * Each step mode combines flag bits 32, 64 and 128 with a type index in the low three bits.
 */
namespace TorlaRex.MC6Data.Constants {
    internal enum stepping_modes {
        STEP_VALID_DIRECTION_BIT = 32,
        STEP_DIRECTION_DOWN_BIT = 64,
        STEP_BOTH_DIRECTIONS_BIT = 128,
        STEP_TYPE_INDEX_BIT_MASK = 7,
        /// <summary>
        /// For example, STEP_UP is 32 with index 0; STEP_DOWN_UP is 64+128+32+2 = 226, and masking
        /// it with 7 gives index 2.
        /// </summary>
        STEP_UP = STEP_VALID_DIRECTION_BIT,
        STEP_UP_DOWN = STEP_VALID_DIRECTION_BIT | STEP_BOTH_DIRECTIONS_BIT | 1,
        STEP_DOWN_UP = STEP_DIRECTION_DOWN_BIT | STEP_BOTH_DIRECTIONS_BIT | STEP_VALID_DIRECTION_BIT | 2,
        STEP_DOWN = STEP_VALID_DIRECTION_BIT | STEP_DIRECTION_DOWN_BIT | 3
    }
}
