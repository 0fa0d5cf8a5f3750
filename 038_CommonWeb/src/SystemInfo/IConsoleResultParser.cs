/*
 * Parses console text into a list of name-to-value dictionaries, given the expected property
 * count.
 */
using System.Collections.Generic;

namespace Common.Web.SystemInfo
{
    public interface IConsoleResultParser
    {
        List<Dictionary<string, string>> Parse(string consoleInfo, int propertiesCount);
    }
}
