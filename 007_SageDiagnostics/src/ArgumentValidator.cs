using System;

namespace Sage.Diagnostics
{
    /// <summary>
    /// Argument checks that throw with the argument's name and the caller's name in the message.
    /// </summary>
    public static class ArgumentValidator
    {
        public static void ValidateNonEmptyString(string value, string name, string source)
        {
            ValidateNonNullReference(value, name, source);
            if (value.Length == 0)
            {
                throw new ArgumentException(source + ": the argument may not be empty.", name);
            }
        }

        public static void ValidateNonNullReference(object value, string name, string source)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name, source + ": the argument may not be null.");
            }
        }
    }
}
