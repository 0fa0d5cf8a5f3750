/*
 * Writes presets.xml in the app settings folder in a plist-style layout, listing presets by group.
 * Presets are grouped by group id, and each group is looked up in the group collection; groups
 * that are not found are skipped with all their presets. Each group found adds a string with its
 * name, followed by an array of dicts that hold each preset's uuid under "id" and its name under
 * "name". Each call saves to the same file path.
 */
using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Common;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Unity;
using Common.Core.Containers.Models;

namespace Common.Core.Models.Presets
{
    public class SerializePresetForPlugin
    {
        private const string _fileName = "presets.xml";

        private readonly XmlHelper _xmlHelper;

        private readonly string _filePath;

        [InjectionConstructor]
        public SerializePresetForPlugin(IPathsProvider pathProvider)
        {
            _xmlHelper = new XmlHelper();
            // The full path is fixed at construction; later changes to the settings folder do not
            // affect it.
            _filePath = System.IO.Path.Combine(pathProvider.GetAppSettingsFolder(), _fileName);
        }

        public void Serialize(IEnumerable<IFiltersGroupDTO> presets,IGroupPresetNamesCollection storageGroupPreset)
        {
            XmlAttribute version = _xmlHelper.CreateXmlAttribute("version", "1.0");
            XmlNode xmlRoot = _xmlHelper.CreateXmlNode("plist", null, version);
            XmlNode xmlArray = _xmlHelper.CreateXmlNode("array", null);
            // Builds <array><string>Group</string><array><dict>…</dict>…</array>…</array>, so
            // group names and preset arrays alternate in one top-level array.
            foreach (var presetGroup in presets.GroupBy(x => x.IdGroup))
            {
                var groupID = presetGroup.Key;
                GroupPreset group = storageGroupPreset.GetGroupPreset(groupID);
                if (group == null) continue;
                string groupName = group.Name;
                XmlNode moduleNode = _xmlHelper.CreateXmlNode("string", groupName);
                xmlArray.AppendChild(moduleNode);

                XmlNode xmlPresetList = _xmlHelper.CreateXmlNode("array", null);
                foreach (var preset in presetGroup)
                {
                    // Keys and values alternate inside the dict in plist style: key "id", then its
                    // string, then key "name", then its string.
                    XmlNode presetNode = _xmlHelper.CreateXmlNode("dict");

                    XmlNode keyPresetID = _xmlHelper.CreateXmlNode("key", "id");
                    presetNode.AppendChild(keyPresetID);
                    XmlNode valuePresetID = _xmlHelper.CreateXmlNode("string", preset.Uuid);
                    presetNode.AppendChild(valuePresetID);

                    XmlNode keyPresetName = _xmlHelper.CreateXmlNode("key", "name");
                    presetNode.AppendChild(keyPresetName);
                    XmlNode valuePresetName = _xmlHelper.CreateXmlNode("string", preset.Name);
                    presetNode.AppendChild(valuePresetName);
                    xmlPresetList.AppendChild(presetNode);
                }
                xmlArray.AppendChild(xmlPresetList);
            }            

            xmlRoot.AppendChild(xmlArray);
            // The root is attached to the helper's document only after it is complete, and is then
            // saved.
            _xmlHelper.AppendDocument(xmlRoot);
            _xmlHelper.Save(_filePath);
        }
    }
}
