namespace Sydalin.DAM.Core.DataModels.Search
{
    /// <summary>
    /// A stored recent search: what was found (folder or image) and its id.
    /// </summary>
    public class RecentSearchDataModel
    {
        public string Kind { get; set; }

        public string Id { get; set; }

        public string Name { get; set; }

        public override bool Equals(object obj) =>
            obj is RecentSearchDataModel other && other.Kind == Kind && other.Id == Id;

        public override int GetHashCode() => (Kind, Id).GetHashCode();
    }
}
