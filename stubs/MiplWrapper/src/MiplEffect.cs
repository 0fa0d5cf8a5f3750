// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: an effect of a layer.
namespace MiplWrapper
{
    public class MiplEffect
    {
        internal MiplEffect(string name, uint id, IMiplImage image)
        {
            Name = name;
            Id = id;
            Image = image;
        }

        internal string Name { get; }
        internal uint Id { get; }
        internal IMiplImage Image { get; }
    }
}
