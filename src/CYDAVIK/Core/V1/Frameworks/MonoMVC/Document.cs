/*
 * Holds a document's level settings and its undo history of input commands, where historyPointer
 * indexes the last executed entry. Adding a command first drops the undone entries after the
 * pointer and releases them. It then appends the command and trims the oldest entries until at
 * most maxCommandInHistory remain. UndoIC and RedoIC move the pointer back and forth through this
 * list.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    public class Document : SerializableObject
    {
        private bool m_isClearingMemory;

        public Document()
        {
            // The default limit is ten commands, and a limit of zero turns off recording in
            // AddCommandToHistory. historyPointer is left at its default of 0 here.
            maxCommandInHistory = 10;
            history = new List<InputCommand>();
        }

        public int currentLevelDifficulty { get; set; }

        public int levelDifficultiesCount { get; set; }

        [NoSerialization] public List<InputCommand> history { get; set; }
        /// <summary>
        /// Index of the last executed entry. It is -1 when every entry is undone or the history was
        /// cleared.
        /// </summary>
        [NoSerialization] public int historyPointer { get; set; }
        public int maxCommandInHistory { get; set; }

        /// <summary>
        /// Replaces the list with a new empty one and puts the pointer at 0, the same starting
        /// state as a new Document.
        /// </summary>
        public void InitHistory()
        {
            history = new List<InputCommand>();
            historyPointer = 0;
        }

        public static Document Create_TestBaseDocument()
        {
            var result = new Document();

            result.InitHistory();
            return result;
        }

        /// <summary>
        /// Removes every entry after historyPointer, which are commands that were undone and can no
        /// longer be redone. Example: with 5 entries and pointer 2, indices 4 and 3 are removed,
        /// from the end so the lower indices stay valid, and the pointer stays 2. With pointer -1
        /// and 3 entries, all three are removed and the pointer stays -1.
        /// </summary>
        public void ClearUnExecutedCommandFromHistoryBehindPointer()
        {
            if (history.Count == 0) return;
            if (historyPointer < history.Count - 1)
            {
                for (var i = history.Count - 1; i > historyPointer; i--)
                {
                    history[i].PrepareToReleaseUnExecuted();
                    history.RemoveAt(i);
                }
                m_isClearingMemory = true;
                // Sent only when at least one entry was actually removed.
                Transmitter.instance.Send(new ReleaseMemorySC(true, false, false));
            }
            // This also runs when nothing was removed, which puts the pointer on the last entry.
            historyPointer = history.Count - 1;
        }

        /// <summary>
        /// Removes every entry above indexMax and destroys the textures tagged for the executed
        /// state, then points at the new last entry. An indexMax of -1 empties the list.
        /// </summary>
        private void ClearExecutedCommandFromHistoryAfterIndex(int indexMax)
        {
            for (var i = history.Count - 1; i >= 0; i--)
                if (i > indexMax)
                {
                    history[i].PrepareToReleaseExecuted();
                    history.RemoveAt(i);
                }
            historyPointer = history.Count - 1;
        }

        /// <summary>
        /// Model calls this before it invokes the command. With a limit of 0 the command is never
        /// stored, and its executed-state textures are destroyed at once.
        /// </summary>
        public void AddCommandToHistory(InputCommand inputeCommand)
        {
            if (maxCommandInHistory == 0)
            {
                inputeCommand.PrepareToReleaseExecuted();
                return;
            }
            // Once a new action is recorded, redo beyond this point is no longer possible.
            ClearUnExecutedCommandFromHistoryBehindPointer();
            history.Add(inputeCommand);
            historyPointer = history.Count - 1;

            m_isClearingMemory = false;


            // Trims from the front. Example: with a limit of 10 and 11 entries, entry 0 is
            // released and removed and the pointer goes from 10 to 9, so it still marks the new
            // command. The Count > 0 test ends the loop when the limit is negative.
            while (history.Count > maxCommandInHistory && history.Count > 0)
            {
                history[0].PrepareToReleaseExecuted();
                history[0].ReleaseMemory();

                history.RemoveAt(0);
                historyPointer -= 1;

                // A full collection and an asset unload run once for each trimmed entry.
                GC.Collect();
                Resources.UnloadUnusedAssets();
			}
        }
    }
}
