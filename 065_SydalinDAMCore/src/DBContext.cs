using System.IO;
using Newtonsoft.Json;
using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Core
{
    /// <summary>
    /// The open catalog file and its contents. The file is JSON; a missing file is created empty.
    /// A catalog that cannot be read or created leaves the open one as it was.
    /// </summary>
    public class DBContext
    {
        public string CatalogFilePath { get; private set; }

        public CatalogModel Catalog { get; private set; }

        public void Open(string catalogFilePath)
        {
            CatalogModel catalog;
            if (File.Exists(catalogFilePath))
            {
                catalog = Read(catalogFilePath);
            }
            else
            {
                catalog = new CatalogModel();
                Write(catalogFilePath, catalog);
            }
            LinkParents(catalog.RootFolder);
            CatalogFilePath = catalogFilePath;
            Catalog = catalog;
        }

        public void Save() => Write(CatalogFilePath, Catalog);

        public static CatalogModel Read(string catalogFilePath)
        {
            return JsonConvert.DeserializeObject<CatalogModel>(File.ReadAllText(catalogFilePath));
        }

        private static void Write(string catalogFilePath, CatalogModel catalog)
        {
            var folder = Path.GetDirectoryName(Path.GetFullPath(catalogFilePath));
            Directory.CreateDirectory(folder);
            File.WriteAllText(catalogFilePath, JsonConvert.SerializeObject(catalog, Formatting.Indented));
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
