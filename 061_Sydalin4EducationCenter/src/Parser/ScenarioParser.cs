using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sydalin4.EducationCenter.DataModels;

namespace Sydalin4.EducationCenter.Parser
{
    /// <summary>
    /// Reads the tutorial scenarios shipped in this assembly.
    /// </summary>
    public static class ScenarioParser
    {
        private const string OnboardingScenarioResource = "Sydalin4.EducationCenter.Scenarios.OnboardingScenario.json";

        /// <summary>
        /// The steps are listed in the order they are shown; they are pushed in that order, so the
        /// last one is on top of StepsStack.
        /// </summary>
        public static ScenarioDataModel GetOnboardingScenario()
        {
            using (var stream = typeof(ScenarioParser).Assembly.GetManifestResourceStream(OnboardingScenarioResource))
            using (var reader = new StreamReader(stream))
            {
                return Parse(reader.ReadToEnd());
            }
        }

        private static ScenarioDataModel Parse(string json)
        {
            return JsonConvert.DeserializeObject<ScenarioDataModel>(json, new StringEnumConverter());
        }
    }
}
