// ReSharper disable InconsistentNaming
// ReSharper disable CommentTypo

namespace TorlaRex.MC6Data.Constants;

/// <summary>
/// Maps nine ASCII characters to private-use code points U+E008–U+E010, and pairs each code point
/// with its three UTF-8 bytes packed big-endian into the enum's int.
/// </summary>
internal enum character_replacement
{
    CHAR_QUOTATION_MARK              = '\"',
    /// <summary>
    /// U+E008 is 1110 0000 0000 1000. UTF-8 puts the top four bits after the 1110 lead (0xEE), the
    /// middle six after 10 (0x80) and the low six after 10 (0x88), which gives 0xEE8088.
    /// </summary>
    CHAR_QUOTATION_MARK_REPLACEMENT  = 0xE008,
    CHAR_QUOTATION_MARK_REPLACEMENT_UTF8 = 0xEE8088,

    CHAR_ASTERISK                    = '*',
    CHAR_ASTERISK_REPLACEMENT        = 0xE009,
    CHAR_ASTERISK_REPLACEMENT_UTF8   = 0xEE8089,

    CHAR_SLASH                       = '/',
    CHAR_SLASH_REPLACEMENT           = 0xE00A,
    CHAR_SLASH_REPLACEMENT_UTF8      = 0xEE808A,

    CHAR_COLON                       = ':',
    CHAR_COLON_REPLACEMENT           = 0xE00B,
    CHAR_COLON_REPLACEMENT_UTF8      = 0xEE808B,

    CHAR_LESS_THAN_SIGN              = '<',
    CHAR_LESS_THAN_SIGN_REPLACEMENT  = 0xE00C,
    CHAR_LESS_THAN_SIGN_REPLACEMENT_UTF8 = 0xEE808C,

    CHAR_GREATER_THAN_SIGN           = '>',
    CHAR_GREATER_THAN_SIGN_REPLACEMENT = 0xE00D,
    CHAR_GREATER_THAN_SIGN_REPLACEMENT_UTF8 = 0xEE808D,

    CHAR_QUESTION_MARK               = '?',
    CHAR_QUESTION_MARK_REPLACEMENT   = 0xE00E,
    CHAR_QUESTION_MARK_REPLACEMENT_UTF8 = 0xEE808E,

    CHAR_BACKSLASH                   = '\\',
    CHAR_BACKSLASH_REPLACEMENT       = 0xE00F,
    CHAR_BACKSLASH_REPLACEMENT_UTF8  = 0xEE808F,

    CHAR_VERTICAL_BAR                = '|',
    /// <summary>
    /// Going from U+E00F to U+E010 carries into bit 4, so the last byte moves from 0x8F to 0x90.
    /// </summary>
    CHAR_VERTICAL_BAR_REPLACEMENT    = 0xE010,
    CHAR_VERTICAL_BAR_REPLACEMENT_UTF8 = 0xEE8090,

    CONFIG_SEPARATOR                 = 0xEFA3BF  // Backup config file separators between some databases (UTF-8)
}
