/*
 * String constants whose values are their own names, through nameof.
 */
namespace SelriVo.Json
{
    public static class Quantity
    {
        public const string UNIT_TEMPERATURE = nameof(UNIT_TEMPERATURE);
        public const string UNIT_PRESSURE = nameof(UNIT_PRESSURE);
        public const string UNIT_VALUE = nameof(UNIT_VALUE);
    }
}
