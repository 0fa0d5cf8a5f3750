/*
 * Persists a list of CacheInfo entries as indented JSON in cachedResources.json, inside the folder
 * given to the constructor. Save and Load take one shared lock, so through the same instance a
 * read never overlaps a write. Both sides log exceptions and swallow them. Load returns an empty
 * list when the file is missing or reading throws.
 */
using Common.Core.DataModels;
using Common.Infrastructure.Logics.Loggers;
using Newtonsoft.Json;

namespace Common.Core.Storages
{
    public class PermanentCacheFile
    {
        private const string ResourcesFileName = "cachedResources.json";
        public string CacheResourcesFileName => ResourcesFileName;
        private readonly string _pathToResourcesFile;

        /// <summary>
        /// This lock belongs to one instance, so two instances pointing at the same folder do not
        /// exclude each other.
        /// </summary>
        private object _lockObject = new object();

        public PermanentCacheFile(string pathToResources)
        {
            _pathToResourcesFile = Path.Combine(pathToResources, ResourcesFileName);
        }

        public void Save(IReadOnlyCollection<CacheInfo> list)
        {
            lock (_lockObject)
            {
                Save(_pathToResourcesFile, list);
            }
        }

        public List<CacheInfo> Load()
        {
            List<CacheInfo> returnList = new List<CacheInfo>();
            lock (_lockObject)
            {
                returnList = Load(_pathToResourcesFile);
            }
            return returnList;
        }

        private void Save(string fileName, IReadOnlyCollection<CacheInfo> list)
        {
            try
            {
                JsonSerializer serializer = new JsonSerializer();
                // StreamWriter with a path overwrites any existing cache file rather than
                // appending to it.
                using (StreamWriter sw = new StreamWriter(fileName))
                using (JsonWriter writer = new JsonTextWriter(sw))
                {
                    writer.Formatting = Formatting.Indented;
                    serializer.Serialize(writer, list);
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        private List<CacheInfo> Load(string fileName)
        {
            try
            {
                if (File.Exists(fileName))
                {
                    using (StreamReader sr = File.OpenText(fileName))
                    {
                        // Asking the serializer for List<CacheInfo> makes it build that type, so
                        // the cast matches what it produces.
                        return (List<CacheInfo>)new JsonSerializer().Deserialize(sr, typeof(List<CacheInfo>));
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
            return new List<CacheInfo>();
        }
    }
}
