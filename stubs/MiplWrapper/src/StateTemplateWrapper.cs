// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: the engine's saved state of a history step.
// No engine state file is read: asked parameters are absent and read as 0.
namespace MiplWrapper
{
    public class StateTemplateWrapper
    {
        public StateTemplateWrapper(string pathToStep, string resourcesFolder)
        {
        }

        public int GetIntParam(string name)
        {
            return 0;
        }
    }
}
