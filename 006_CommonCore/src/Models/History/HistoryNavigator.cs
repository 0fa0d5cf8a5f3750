/*
 * Moves the UI to a history location. It picks the layer and the edit on the current image
 * composer and notifies the current instrument of edit updates. It also drives the right panel and
 * instrument collapsing. Until SetCurrentComposer is called, layer and edit selection do nothing,
 * because their composer accesses are null-conditional.
 */
using Common.Core.Interfaces.History;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Models;

namespace Common.Core.Models.History;

public class HistoryNavigator : IHistoryNavigator
{
    private readonly IRightPanelNavigationModel _rightPanelNavigationModel;
    private readonly IInstrumentCollapser _instrumentCollapser;
    private IImageComposer _currentImageComposer;

    public HistoryNavigator(IRightPanelNavigationModel rightPanelNavigationModel, IInstrumentCollapser instrumentCollapser)
    {
        _instrumentCollapser = instrumentCollapser;
        _rightPanelNavigationModel = rightPanelNavigationModel;
    }

    public void SetCurrentComposer(IImageComposer imageComposer)
    {
        _currentImageComposer = imageComposer;
    }

    /// <inheritdoc />
    public void SelectLayer(string layerId)
    {
        // Nothing happens when no matching layer is found or when that layer is already current.
        var searchingLayer = _currentImageComposer?.GetLayers()?.FirstOrDefault(l => l.Id == layerId);
        if (searchingLayer is not null)
        {
            if (searchingLayer.Id != _currentImageComposer?.CurrentLayer?.Id)
            {
                _currentImageComposer?.SetCurrentLayer(searchingLayer);
            }
        }
    }

    /// <inheritdoc />
    public void SelectEdit(string layerId, string editId, bool isEditCreated)
    {
        // The layer is selected first so the edit lookup below searches it. If the layer is not
        // found, the lookup runs on whichever layer is current.
        SelectLayer(layerId);

        var searchingEdit = _currentImageComposer?.CurrentLayer?.GetEdits()?.FirstOrDefault(e => e.Id == editId);
        var currentEdit = _currentImageComposer?.CurrentLayer?.GetCurrentEdit();
        if (searchingEdit is not null)
        {
            // Example: if the requested edit is already current and the current instrument holds
            // it, nothing changes. If the instrument holds another edit, the edit is set again,
            // and the edits view is shown unless the edit was just created.
            if (currentEdit.Id != searchingEdit.Id || !IsExpandCurrentFilter(editId))
            {
                _currentImageComposer?.CurrentLayer?.SetCurrentEdit(searchingEdit);

                if (!isEditCreated)
                {
                    ShowEditsView();
                }
            }
        }
    }

    public void EditUpdated(string? editId)
    {
        // A null editId notifies the current instrument unconditionally; otherwise only an
        // instrument working on that edit is notified.
        if (editId == null || _instrumentCollapser?.CurrentInstrument?.EditId == editId)
            _instrumentCollapser?.CurrentInstrument?.OnEditUpdated();
    }

    /// <inheritdoc />
    public void ShowEditsView()
    {
        _rightPanelNavigationModel.ShowCurrentEditInEditsView();
    }

    public async Task CollapseExpandedInstrumentAsync()
    {
        await _instrumentCollapser.CollapseLastExpandedAsync();
    }

    private bool IsExpandCurrentFilter(string editId)
    {
        return _instrumentCollapser.CurrentInstrument != null && editId == _instrumentCollapser.CurrentInstrument.EditId;
    }
}
