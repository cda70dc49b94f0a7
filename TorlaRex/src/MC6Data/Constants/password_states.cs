/*
 * Signed byte password states: zero means no password, and negative values give the lock reason.
 */
namespace TorlaRex.MC6Data.Constants {
    internal enum password_states : sbyte {
        NO_PASSOWRD = 0,
        LOCKED_BECKAUSE_TOO_MANY_WRONG_ATTEMPTS = -1,
        LOCKED_BECKAUSE_OF_ACCOUNT_TERMINATION = -2
    }
}
