/*
 * Wraps a folder node for display in a flat list, holding its name, its depth and an indentation
 * margin derived from that depth.
 */
using Common.MVVM;
using Sydalin.DAM.Core.Models.Nodes;

namespace Sydalin.DAM.ImportImagesDialog.ViewModels
{
    public class NodeItemViewModel : ObservableItem
    {
        private const int MarginStep = 10;

        private string _name;
        private int _depth;
        private int _margin;

        public FolderNodeModel Folder { get; }
        #region Public Properties

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged();
            }
        }

        public int Depth
        {
            get => _depth;
            set
            {
                _depth = value;
                RaisePropertyChanged();
            }
        }

        public int Margin
        {
            get => _margin;
            set
            {
                _margin = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        public NodeItemViewModel(FolderNodeModel folder, int depth)
        {
            Folder = folder;
            Name = folder.Name;
            Depth = depth;
            // Depth 1 gets no indent and each deeper level adds MarginStep, so depth 3 gives (3 -
            // 1) * 10 = 20 and depth 0 would give -10. Margin is computed once here and is not
            // updated if Depth is changed later.
            Margin = (depth - 1) * MarginStep;
        }
    }
}
