using System;
using System.Linq;

namespace Norvira.General
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Parses only a member's exact name: another case, a number, a comma list or an empty
        /// string throws ArgumentException.
        /// </summary>
        public static T ParseToEnumStrict<T>(string value) where T : struct, Enum
        {
            if (!Enum.GetNames(typeof(T)).Contains(value))
            {
                throw new ArgumentException($"'{value}' is not a member of {typeof(T).Name}.", nameof(value));
            }

            return (T) Enum.Parse(typeof(T), value);
        }
    }
}
