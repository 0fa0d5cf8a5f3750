/*
 * Pairs a 500px privacy value with a translated title built from the enum name, e.g. Public; Id, 0
 * or 1, is what gets uploaded.
 */
using Common.Sharing.Enums;
using Common.Localizer.Helpers;

namespace Common.Sharing.DataModels
{
    public class PrivacyDataModel
    {
        public FiveHundredPxPrivacyEnum Privacy { get; }
        public int Id { get { return (int)Privacy; } }
        public string Title { get; }

        public PrivacyDataModel(FiveHundredPxPrivacyEnum privacy)
        {
            Privacy = privacy;
            Title = privacy.ToString().Translate();
        }
    }
}
