/*
 * Reads google-services.json from this assembly's embedded resources and exposes the project and
 * client fields that remote config requests need. FromEmbeddedResource finds and reads the
 * resource, and FromJson parses it. Either step returns null when the resource is missing or
 * cannot be parsed, so callers treat null as not configured.
 */
using System.Reflection;
using System.Text.Json;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Web.Firebase;

public class FirebaseConfig
{
    private const string GoogleServicesJson = "google-services.json";

    /// <summary>
    /// Setters are private, so values are filled only by FromJson.
    /// </summary>
    public string ProjectId { get; private set; }
    public string ProjectNumber { get; private set; }
    public string AppId { get; private set; }
    public string ApiKey { get; private set; }
    public string PackageName { get; private set; }
    public string StorageBucket { get; private set; }

    public static FirebaseConfig FromEmbeddedResource()
    {
        var asm = Assembly.GetExecutingAssembly();
        // Matches by suffix because manifest resource names carry a namespace prefix; the first
        // match wins.
        var resourceName = asm.GetManifestResourceNames()
            .FirstOrDefault(n => n.EndsWith(GoogleServicesJson));
        if (resourceName == null) return null;

        using var stream = asm.GetManifestResourceStream(resourceName);
        using var reader = new StreamReader(stream!);
        return FromJson(reader.ReadToEnd());
    }

    private static FirebaseConfig FromJson(string json)
    {
        var config = new FirebaseConfig();
        try
        {
            using var doc = JsonDocument.Parse(json);
            var root = doc.RootElement;

            var projectInfo = root.GetProperty("project_info");
            config.ProjectId = projectInfo.GetProperty("project_id").GetString();
            config.ProjectNumber = projectInfo.GetProperty("project_number").GetString();
            config.StorageBucket = projectInfo.GetProperty("storage_bucket").GetString();

            // Only the first client entry and its first api_key entry are read; any further
            // entries are ignored.
            var client = root.GetProperty("client")[0];
            var clientInfo = client.GetProperty("client_info");
            config.AppId = clientInfo.GetProperty("mobilesdk_app_id").GetString();
            config.PackageName = clientInfo.GetProperty("android_client_info").GetProperty("package_name").GetString();
            config.ApiKey = client.GetProperty("api_key")[0].GetProperty("current_key").GetString();
        }
        catch (Exception e)
        {
            // A missing property or an empty array throws before this point, so an incomplete file
            // yields null rather than a partly filled config.
            Log.FirebaseInfo($"[Firebase] Failed to parse google-services.json: {e}");
            return null;
        }

        return config;
    }
}
