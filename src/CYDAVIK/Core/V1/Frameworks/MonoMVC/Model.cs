/*
 * Base model that owns the active document and turns input commands into output commands for the
 * view. EvaluateInputCommand records history-eligible commands before invoking them. The
 * Get...Commands methods build the output lists for model start, document start, document end and
 * difficulty changes. Subclasses override these virtual methods and GetRecomendedDocumentType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    public class Model : SerializableObject
    {
        public Model()
        {
            maxNumberOpenedDocument = 25;
        }

        [NoSerialization]
        public Document activeDocument { get; set; }

        public int maxNumberOpenedDocument { get; set; }

        /// <summary>
        /// Recording happens before Invoke, so the pointer already marks this command while it
        /// executes. activeDocument must be set for commands that go into the history.
        /// </summary>
        public virtual List<OutputCommand> EvaluateInputCommand(InputCommand command)
        {
            if (command.IsCommandForHistory())
                activeDocument.AddCommandToHistory(command);

            return command.Invoke(this);
        }

        public virtual List<OutputCommand> GetStartModelCommands()
        {
            var result = new List<OutputCommand>();
            result.Add(new UpdateModelOC(this));
            return result;
        }

        public virtual List<OutputCommand> GetStartDocumentCommands()
        {
            var result = new List<OutputCommand>();
            result.Add(new UpdateHistoryOC(activeDocument.history, activeDocument.historyPointer));
            return result;
        }

        public virtual List<OutputCommand> GetEndDocumentCommands()
        {
            var result = new List<OutputCommand>();
            result.Add(new ShowMessageOC("Notify", "The End"));
            return result;
        }

        /// <summary>
        /// Only stores the level and returns an empty list, so the view receives nothing for this
        /// change.
        /// </summary>
        public virtual List<OutputCommand> GetChangeLevelDifficultyCommands(int levelDifficulty)
        {
            activeDocument.currentLevelDifficulty = levelDifficulty;

            return new List<OutputCommand>();
        }


        public virtual Type GetRecomendedDocumentType()
        {
            Debug.LogError("You need override this function for each Model");
            return typeof(Document);
        }
    }
}
