/*
 * Raises CurrentViewChanged with the new view and raises ShowAddLayerView; ShowAddLayer asks for
 * the add-layer view.
 */
using System;

namespace Common.Infrastructure.Interfaces.Models
{
    public interface ILayersPanelNavigationModel
    {
		event Action<IView> CurrentViewChanged;
        event Action ShowAddLayerView;

        void ShowAddLayer();
    }
}
