// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: makes effects.
// The parameter list of an effect is the engine's; without the engine there are none.
using System.Collections.Generic;

namespace MiplWrapper
{
    public class MiplEffectFactory
    {
        public MiplEffect makeEffectWithID(string name, uint id, IMiplImage image)
        {
            return new MiplEffect(name, id, image);
        }

        public List<IMiplParameter> GetEffectParameters(string effectName)
        {
            return new List<IMiplParameter>();
        }
    }
}
