/*
 * Four MonoMVC input commands that AudioPlayerController passes to MonoFacade.EvaluateInputCommand
 * to add, pause, play or stop audio. Each overrides Execute to build and return a new, empty list
 * of output commands without reading the model.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Audio
{
    public class AddAudioIC : InputCommand
    {
        public AddAudioIC(Sound sound)
        {
        }

        /// <summary>
        /// An empty list means the framework gets no output commands to apply for this input.
        /// </summary>
        override protected List<OutputCommand> Execute(Model model)
        {
            List<OutputCommand> outputCommands = new List<OutputCommand>();

            return outputCommands;
        }
    }

    /// <summary>
    /// Pause, Play and Stop share one shape: the constructor stores the unique id that
    /// AudioPlayerController uses as the key for its sound queue.
    /// </summary>
    public class PauseAudioIC : InputCommand
    {
        string m_uniqueId;

        public PauseAudioIC(string uniqueId)
        {
            m_uniqueId = uniqueId;
        }

        override protected List<OutputCommand> Execute(Model model)
        {
            List<OutputCommand> outputCommands = new List<OutputCommand>();

            return outputCommands;
        }
    }

    public class PlayAudioIC : InputCommand
    {
        string m_uniqueId;

        public PlayAudioIC(string uniqueId)
        {
            m_uniqueId = uniqueId;
        }

        override protected List<OutputCommand> Execute(Model model)
        {
            List<OutputCommand> outputCommands = new List<OutputCommand>();

            return outputCommands;
        }
    }

    public class StopAudioIC : InputCommand
    {
        string m_uniqueId;

        public StopAudioIC(string uniqueId)
        {
            m_uniqueId = uniqueId;
        }

        override protected List<OutputCommand> Execute(Model model)
        {
            List<OutputCommand> outputCommands = new List<OutputCommand>();

            return outputCommands;
        }
    }
}
