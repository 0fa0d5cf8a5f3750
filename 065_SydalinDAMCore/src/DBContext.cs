using System.IO;
using Newtonsoft.Json;
using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Core
{
    /// <summary>
    /// The open catalog file and its contents. The file is JSON; a missing file is created empty.
    /// </summary>
    public class DBContext
    {
        public string CatalogFilePath { get; private set; }

        public CatalogModel Catalog { get; private set; }

        public void Open(string catalogFilePath)
        {
            CatalogFilePath = catalogFilePath;
            if (File.Exists(catalogFilePath))
            {
                Catalog = Read(catalogFilePath);
            }
            else
            {
                Catalog = new CatalogModel();
                Save();
            }
            LinkParents(Catalog.RootFolder);
        }

        public void Save()
        {
            var folder = Path.GetDirectoryName(Path.GetFullPath(CatalogFilePath));
            Directory.CreateDirectory(folder);
            File.WriteAllText(CatalogFilePath, JsonConvert.SerializeObject(Catalog, Formatting.Indented));
        }

        public static CatalogModel Read(string catalogFilePath)
        {
            return JsonConvert.DeserializeObject<CatalogModel>(File.ReadAllText(catalogFilePath));
        }

        private static void LinkParents(Models.Nodes.FolderNodeModel node)
        {
            foreach (var child in node.Children)
            {
                child.Parent = node;
                LinkParents(child);
            }
        }
    }
}
