/*
 * Extends IDialog with a Multiselect flag and a FileNames array for reading several selected
 * paths.
 */
namespace Common.Infrastructure.Interfaces.Dialogs
{
    public interface IOpenDialog : IDialog
    {
        bool Multiselect { get; set; }
        string[] FileNames { get; }
    }
}
