/*
 * Declares how ordinary, AI assistant and temporary preset items are created from a name and their
 * preset directory.
 */
using System.IO.Abstractions;

namespace Common.PresetsList.Models.Interfaces;
public interface INewPresetItemModelFactory
{
    INewPresetItemModel CreatePresetItem(string name, string uuid, IDirectoryInfo directoryInfo);
    INewPresetItemModel CreateAiAssistantPresetItem(string name, string uuid, IDirectoryInfo directoryInfo);
    INewPresetItemModel CreateTemporaryPreset(string name, IDirectoryInfo directoryInfo);
}
