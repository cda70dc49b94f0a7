/*
 * Argument guards that return the value when it is valid, so they can wrap assignments. NotNull
 * throws ArgumentNullException for null. NotEmpty throws the same for null and also throws
 * ArgumentException for strings that are empty or whitespace after Trim. Before throwing, each
 * guard checks the parameter name it was given, so a null or blank name causes an exception about
 * parameterName instead.
 */
using System;

namespace SelriVo.Internal
{
    internal static class Helpers
    {
        internal static class Check
        {
            internal static T NotNull<T>(T value, string parameterName)
            {
                if (value == null)
                {
                    NotEmpty(parameterName, nameof(parameterName));
                    throw new ArgumentNullException(parameterName);
                }

                return value;
            }

            internal static string NotEmpty(string value, string parameterName)
            {
                if (value == null)
                {
                    NotEmpty(parameterName, nameof(parameterName));
                    throw new ArgumentNullException(parameterName);
                }

                if (value.Trim().Length == 0)
                {
                    NotEmpty(parameterName, nameof(parameterName));

                    throw new ArgumentException($"The string argument '{value}' cannot be empty.");
                }

                return value;
            }
        }
    }
}
