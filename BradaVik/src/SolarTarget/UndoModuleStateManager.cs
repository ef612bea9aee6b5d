using System.Collections.Generic;
using BrinoTra.Controls.Resources;

namespace BradaVik.SolarTarget
{
    /// <summary>
    /// This object handles the undo/redo structures for the solar target tool
    /// Performance would need to be checked if it would get called with anything large, but there would be other usability concerns (long undo lag) if that were the case.
    /// </summary>
    public class UndoModuleStateManager
    {
        /// <summary>
        /// Save an undo state to the undo buffer.  Also reset the redo buffer.
        /// </summary>
        /// <param name="currentState"></param>
        public void SaveUndoState(object currentState)
        {
            // Saving a new state after some undos discards the redo history, because those states
            // no longer follow on from the current one.
            _redoStack.Clear();
            _undoStack.Push(currentState);
        }

        /// <summary>
        /// Get the undo state.  If there wasn't a state, do nothing.
        /// </summary>
        /// <param name="currentState"></param>
        /// <returns>The next undo state, if there is one, and null if not.</returns>
        public object GetUndoState(object currentState)
        {
            if (_undoStack.Count > 0)
            {
                object state = _undoStack.Pop();
                // The caller's current state is moved onto the opposite stack, so undo and redo
                // can be swapped back and forth. When the stack is empty, nothing moves and null
                // is returned.
                _redoStack.Push(currentState);
                return state;
            }
            return null;
        }

        /// <summary>
        /// Get the redo state.  If there wasn't a state, do nothing.
        /// </summary>
        /// <param name="currentState"></param>
        /// <returns>The next redo state, if there is one, and null if not.</returns>
        public object GetRedoState(object currentState)
        {
            if (_redoStack.Count > 0)
            {
                object state = _redoStack.Pop();
                _undoStack.Push(currentState);
                return state;
            }
            return null;
        }

        /// <summary>
        /// Get the current state and transform it into text that can be displayed on the toolbar.
        /// </summary>
        /// <param name="undoState"></param>
        /// <param name="redoState"></param>
        public void GetStates(out string undoState, out string redoState)
        {
            undoState = null;
            redoState = null;
            if (_undoStack.Count > 0)
            {
                // Only availability is reported; the text is the same whatever the stored state
                // holds, and null means that action is unavailable.
                undoState = TextMessages.Undo;
            }
            if (_redoStack.Count > 0)
            {
                redoState = TextMessages.Redo;
            }
        }

        /// <summary>
        /// Clear all items in the undo and redo caches.  Not recommended to use.
        /// </summary>
        public void Clear()
        {
            _undoStack.Clear();
            _redoStack.Clear();
        }

        /// <summary>
        /// Undo and Redo stacks for managing all state
        /// </summary>
        private readonly Stack<object> _undoStack = new Stack<object>();
        private readonly Stack<object> _redoStack = new Stack<object>();
    }
}
