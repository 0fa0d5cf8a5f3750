/*
 * Queries instances of a WMI class over CIM for the requested properties and writes them as
 * "name=value" lines. That text and the property count go to the console-result parser, which
 * produces a list of dictionaries. The async variant runs the same work on the thread pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Loggers;
using Microsoft.Management.Infrastructure;

namespace Common.Web.SystemInfo;

public class SystemInfoProvider : ISystemInfoProvider
{
    private readonly IConsoleResultParser _resultParser;

    public SystemInfoProvider()
    {
        _resultParser = new ConsoleResultParser();
    }

    public List<Dictionary<string, string>> GetWin32Info(string className, string[] properties)
    {
        string consoleResult = GetSystemInfo(className, properties);
        return _resultParser.Parse(consoleResult, properties.Length);
    }

    public Task<List<Dictionary<string, string>>> GetWin32InfoAsync(string className, string[] properties)
    {
        return Task.Run(() => GetWin32Info(className, properties));
    }

    private static string GetSystemInfo(string className, string[] properties)
    {
        // An empty class name or property list gives null without querying.
        if (string.IsNullOrEmpty(className) || properties == null || properties.Length == 0)
        {
            return null;
        }

        // Only letters, digits and underscores are allowed, because the class name is concatenated
        // into the WQL query.
        if (!className.All(ch => char.IsLetterOrDigit(ch) || ch == '_'))
        {
            return null;
        }

        try
        {
            string result = null;

            // A null computer name opens the session on the local machine.
            using var session = CimSession.Create(null);
            foreach (CimInstance cimInstance in session.QueryInstances("root\\cimv2", "WQL", "Select * from " + className).OrEmptyIfNull())
            {
                foreach (string property in properties)
                {
                    // One line per property per instance, so 2 instances with 3 properties give 6
                    // lines. A missing property writes "name=" with no value.
                    result += property + "=" + cimInstance.CimInstanceProperties[property]?.Value + Environment.NewLine;
                }
            }

            return result;
        }
        catch (Exception e)
        {
            // Any failure is logged, and null is passed on to the parser.
            Log.Warning(e);
            return null;
        }
    }
}
