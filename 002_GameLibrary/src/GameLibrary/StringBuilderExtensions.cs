using System.Globalization;
using System.Text;

namespace GameLibrary
{
    /// <summary>
    /// Formatting straight into a StringBuilder.
    /// </summary>
    public static class StringBuilderExtensions
    {
        /// <summary>
        /// Appends _arg formatted by _format ("{0}", "{0:X2}", ...) and returns the builder.
        /// </summary>
        public static StringBuilder ConcatFormat<A>(this StringBuilder _sb, string _format, A _arg)
        {
            return _sb.AppendFormat(CultureInfo.InvariantCulture, _format, _arg);
        }
    }
}
