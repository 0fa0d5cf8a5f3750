/*
 * Declares an undo/redo history whose recorded actions are each a pair of delegates, adder and
 * remover.
 */
using System;

namespace Common.Core.Models.History
{
    public interface INewHistoryService
    {
        void RecordAction(Action adder, Action remover);
        void Undo();
        void Redo();
        bool CanUndo();
        bool CanRedo();
        void Clear();
    }
}
