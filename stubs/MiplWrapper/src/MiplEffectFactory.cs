// Stand-in for the MiplWrapper image engine library, written for this project: makes effects.
namespace MiplWrapper
{
    public class MiplEffectFactory
    {
        public MiplEffect makeEffectWithID(string name, uint id, IMiplImage image)
        {
            return new MiplEffect(name, id, image);
        }
    }
}
