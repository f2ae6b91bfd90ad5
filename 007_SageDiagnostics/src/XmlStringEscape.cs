using System.Text;

namespace Sage.Diagnostics
{
    /// <summary>
    /// Escapes the five XML special characters so that a string (often itself XML) can travel as an XML value, and back.
    /// </summary>
    public static class XmlStringEscape
    {
        public static string Escape(string value)
        {
            if (value == null)
            {
                return null;
            }
            return new StringBuilder(value).Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;")
                .Replace("\"", "&quot;").Replace("'", "&apos;").ToString();
        }

        public static string UnEscape(string value)
        {
            if (value == null)
            {
                return null;
            }
            return new StringBuilder(value).Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"")
                .Replace("&apos;", "'").Replace("&amp;", "&").ToString();
        }
    }
}
