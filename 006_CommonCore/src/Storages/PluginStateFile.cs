/*
 * Saves and loads one StateInfo as indented JSON in state.json, within a folder the caller passes
 * on each call. SaveState returns only the file name, not the full path, and it returns that name
 * whether or not the write succeeded, because Save logs exceptions and swallows them. LoadState
 * returns null when the file is missing or reading it throws.
 */
using Common.Core.DataModels;
using Common.Infrastructure.Logics.Loggers;
using Newtonsoft.Json;

namespace Common.Core.Storages
{
    public class PluginStateFile
    {
        private const string StateFileName = "state.json";

        public string SaveState(StateInfo stateInfo, string pathToState)
        {
            string fileName = Path.Combine(pathToState, StateFileName);
            Save(fileName, stateInfo);
            return StateFileName;
        }

        public StateInfo LoadState(string pathToState)
        {
            string fileName = Path.Combine(pathToState, StateFileName);
            return Load(fileName);
        }

        private void Save(string fileName, StateInfo stateInfo)
        {
            try
            {
                JsonSerializer serializer = new JsonSerializer();
                // Overwrites any earlier state.json in that folder.
                using (StreamWriter sw = new StreamWriter(fileName))
                using (JsonWriter writer = new JsonTextWriter(sw))
                {
                    writer.Formatting = Formatting.Indented;
                    serializer.Serialize(writer, stateInfo);
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        private StateInfo Load(string fileName)
        {
            try
            {
                if (File.Exists(fileName))
                {
                    using (StreamReader sr = File.OpenText(fileName))
                    {
                        return (StateInfo)new JsonSerializer().Deserialize(sr, typeof(StateInfo));
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
            // A null result means either no saved state or a read failure, and callers cannot tell
            // the two apart.
            return null;
        }
    }
}
