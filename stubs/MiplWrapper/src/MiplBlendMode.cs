// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: a layer blend mode, named by its identifier.
namespace MiplWrapper
{
    public readonly struct MiplBlendMode : System.IEquatable<MiplBlendMode>
    {
        public static readonly MiplBlendMode Normal = new MiplBlendMode("Normal");
        public static readonly MiplBlendMode Overlay = new MiplBlendMode("Overlay");

        private static readonly MiplBlendMode[] Known = { Normal, Overlay };

        private MiplBlendMode(string identifier)
        {
            Identifier = identifier;
        }

        public string Identifier { get; }

        /// <summary>
        /// Gives the blend mode with this identifier, or null when the engine knows none.
        /// </summary>
        public static MiplBlendMode? TryParse(string identifier)
        {
            foreach (var mode in Known)
            {
                if (mode.Identifier == identifier)
                {
                    return mode;
                }
            }
            return null;
        }

        public bool Equals(MiplBlendMode other) => Identifier == other.Identifier;

        public override bool Equals(object obj) => obj is MiplBlendMode other && Equals(other);

        public override int GetHashCode() => Identifier?.GetHashCode() ?? 0;

        public override string ToString() => Identifier;

        public static bool operator ==(MiplBlendMode left, MiplBlendMode right) => left.Equals(right);

        public static bool operator !=(MiplBlendMode left, MiplBlendMode right) => !left.Equals(right);
    }
}
