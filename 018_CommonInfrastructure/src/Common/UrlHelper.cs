/*
 * Turns the query part of a URL into a dictionary of names and values, without URL-decoding them.
 */
using System;
using System.Collections.Generic;

namespace Common.Infrastructure.Common
{
    public class UrlHelper
    {
        public static Dictionary<string, string> GetParamsFromUrl(string url)
        {
            var idAndCUrl = new Dictionary<string, string>();

            if (!string.IsNullOrEmpty(url))
            {
                var indexOfQ = url.IndexOf("?");

                // With no '?', IndexOf gives -1 and Remove(0, 0) keeps the whole string. So
                // "a=1&b=2" still yields a→1 and b→2.
                var splitByAnd = url.Remove(0, indexOfQ + 1).Split("&");

                foreach (var pair in splitByAnd)
                {
                    var splitByEq = pair.Split("=");
                    // Parts with no '=', or with more than one, are skipped, as are empty names or
                    // values. So "x=&y=a=b" adds nothing.
                    if (splitByEq.Length == 2)
                    {
                        var id = splitByEq[0];
                        var cUrl = splitByEq[1];

                        if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(cUrl))
                        {
                            // Add throws on a repeated name, as in "?a=1&a=2".
                            idAndCUrl.Add(id, cUrl);
                        }
                    }
                }
            }

            return idAndCUrl;
        }
    }
}
