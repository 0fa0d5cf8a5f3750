/*
 * Holds the catalog-tree commands as get-only properties fixed at construction. Only removal from
 * the opened images carries an argument: the images to remove.
 */
using System.Collections.Generic;
using Common.Infrastructure.Mediators.Base;
using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Core.Mediators
{
    /// <summary>
    /// Commands on the catalog tree: folders, collections and the opened images.
    /// </summary>
    public class NodeCommandManager
    {
        public CommandMediator AddRefFolder { get; } = new CommandMediator();
        public CommandMediator CreateCollection { get; } = new CommandMediator();
        public CommandMediator RemoveFromCollection { get; } = new CommandMediator();
        /// <summary>
        /// Takes a sequence of image models, so several images can be removed in one call.
        /// </summary>
        public ParametricCommandMediator<IEnumerable<IDAMImageModel>> RemoveFromOpenedImages { get; } =
            new ParametricCommandMediator<IEnumerable<IDAMImageModel>>();
    }
}
