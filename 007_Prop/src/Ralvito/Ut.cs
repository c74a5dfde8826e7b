/*
 * Converts placeholder tokens back into the characters they stand for (quotes, comma, semicolon,
 * braces, slashes, angle brackets) and rewrites one fixed word into a path.
 */
using System;

namespace Ralvito
{
    public class Ut
    {
        public static string Html(string s)
        {
            // Each Replace works on the output of the previous one, and a null s throws
            // NullReferenceException.
            return s.Replace("__dqt__", "\"")
                    .Replace("__com__", ",")
                    .Replace("__sem__", ";")
                    .Replace("__qt__", "'")
                    .Replace("__aqs__", "{")
                    .Replace("__aqe__", "}")
                    .Replace("__esl__", "/")
                    .Replace("__bsl__", "\\")
                    .Replace("__ts__", ">")
                    .Replace("__te__", "<")
                    .Replace("TagSerach", "/tags/search");
        }
    }
}
