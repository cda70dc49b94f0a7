/*
 * Converts between DateTime and TimeStamp in either direction, choosing by the runtime type of
 * value and the requested T. Every other pair, including a null value, throws
 * NotSupportedException.
 */
using System;
using Vellelia.CWSI.Domain.CommonApi.Entities;

namespace Vellelia.CWSI.Infrastructure.Adapter.CommonInterface
{
    public interface ITypeAdapter
    {
        /// <summary>
        /// Converts between a DateTime and its transport form, TimeStamp.
        /// </summary>
        T Adapt<T>(object value);
    }

    internal class TypeAdapter : ITypeAdapter
    {
        public T Adapt<T>(object value)
        {
            // Only the parts down to milliseconds are copied. Sub-millisecond ticks and Kind are
            // lost, so a round trip gives a DateTime of Kind Unspecified.
            if (value is DateTime && typeof(T) == typeof(TimeStamp))
            {
                var dateTime = (DateTime)value;
                // The step through object is needed because C# won't cast a TimeStamp straight to
                // an open T.
                return (T)(object)new TimeStamp
                {
                    Year = dateTime.Year,
                    Month = dateTime.Month,
                    Day = dateTime.Day,
                    Hour = dateTime.Hour,
                    Minute = dateTime.Minute,
                    Second = dateTime.Second,
                    Millisecond = dateTime.Millisecond
                };
            }

            var timeStamp = value as TimeStamp;
            if (timeStamp != null && typeof(T) == typeof(DateTime))
            {
                return (T)(object)new DateTime(timeStamp.Year, timeStamp.Month, timeStamp.Day, timeStamp.Hour, timeStamp.Minute, timeStamp.Second, timeStamp.Millisecond);
            }

            // Example: a string asked for as DateTime gives "Cannot adapt String to DateTime."
            throw new NotSupportedException(string.Format("Cannot adapt {0} to {1}.", value == null ? "null" : value.GetType().Name, typeof(T).Name));
        }
    }
}
