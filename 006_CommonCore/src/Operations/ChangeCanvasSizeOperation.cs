/*
 * Records a canvas size and a list of texture layers and, when run, hands both to the processing
 * manager's ChangeCanvasSize; nothing is computed here.
 */
using System.Collections.Generic;
using Common.Core.Interfaces;
using System.Drawing;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Core.Operations
{    
    /// <summary>
    /// Команда изменения холста
    /// </summary>
	public class ChangeCanvasSizeOperation : ProcessingOperation
    {
        /// <summary>
        /// This is the same list object the caller passed, so changes made to it before Execute are
        /// seen by the manager.
        /// </summary>
        readonly List<ILayer> _textureLayers;

        public Size OldCanvasSize { get; }

        public ChangeCanvasSizeOperation(Size oldCanvasSize, List<ILayer> textureLayers)
        {
            OldCanvasSize = oldCanvasSize;
            _textureLayers = textureLayers;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.ChangeCanvasSize(OldCanvasSize, _textureLayers);
        }
    }
}
