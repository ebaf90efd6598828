/*
 * Turns sound-recorder requests into MonoMVC command pairs. Each input command's Execute ignores
 * the model and returns a one-element list holding its matching output command. Each output
 * command's Execute acts on the RecorderController singleton and returns 0.0f. Any arguments an
 * input command carries (session parameters, duration, auto-save flag, take index) reach its
 * output command through that command's constructor. None of the input commands is marked for
 * history. The output command types are also what IMonoListener implementations receive in their
 * HandleOC overloads, and that is how the test UI reacts to them.
 */
using System.Collections.Generic;

using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.DeviceUtils.SoundRecorder
{
    /// <summary>
    /// Carries no data; running it yields only an EnableSoundRecorderOC.
    /// </summary>
    public class EnableSoundRecorderIC : InputCommand
    {
        public EnableSoundRecorderIC()
        {
        }

        public override bool IsCommandForHistory()
        {
            return false;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            var commands = new List<OutputCommand>();

            var command = new EnableSoundRecorderOC();
            commands.Add(command);

            return commands;
        }
    }

    public class DisableSoundRecorderIC : InputCommand
    {
        public DisableSoundRecorderIC()
        {
        }

        public override bool IsCommandForHistory()
        {
            return false;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            var commands = new List<OutputCommand>();

            var command = new DisableSoundRecorderOC();
            commands.Add(command);

            return commands;
        }
    }

    /// <summary>
    /// Yields a CheckMicOC, which asks the controller to CheckHardware.
    /// </summary>
    public class CheckMicIC : InputCommand
    {
        public CheckMicIC()
        {
        }

        public override bool IsCommandForHistory()
        {
            return false;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            var commands = new List<OutputCommand>();

            var command = new CheckMicOC();
            commands.Add(command);

            return commands;
        }
    }

    /// <summary>
    /// Run from the MonoMVC test UI's error callback through Facade.instance; its output command
    /// does nothing by itself and is acted on by a listener.
    /// </summary>
    public class SoundRecorderErrorIC : InputCommand
    {
        public SoundRecorderErrorIC()
        {
        }

        public override bool IsCommandForHistory()
        {
            return false;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            var commands = new List<OutputCommand>();

            var command = new SoundRecorderErrorOC();
            commands.Add(command);

            return commands;
        }
    }

    public class StartSoundRecordingIC : InputCommand
    {
        /// <summary>
        /// Stores the arguments unchanged and does not check them here, so a zero or negative
        /// duration reaches StartRecording as given.
        /// </summary>
        public StartSoundRecordingIC(RecorderSessionParams sessionParams, int recordingDuration, bool autoSaveOnComplete)
        {
            this.sessionParams = sessionParams;
            this.recordingDuration = recordingDuration;
            this.autoSaveOnComplete = autoSaveOnComplete;
        }

        public RecorderSessionParams sessionParams { get; set; }
        public int recordingDuration { get; set; }
        public bool autoSaveOnComplete { get; set; }

        public override bool IsCommandForHistory()
        {
            return false;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            var commands = new List<OutputCommand>();

            // Constructing the output command already assigns sessionParams on
            // RecorderController.Instance, because StartSoundRecordingOC does that in its
            // constructor. The session parameters are therefore in place once this Execute
            // returns, before the output command's own Execute starts recording.
            var command = new StartSoundRecordingOC(sessionParams, recordingDuration, autoSaveOnComplete);
            commands.Add(command);

            return commands;
        }
    }

    public class StopSoundRecordingIC : InputCommand
    {
        public StopSoundRecordingIC()
        {
        }

        public override bool IsCommandForHistory()
        {
            return false;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            var commands = new List<OutputCommand>();

            var command = new StopSoundRecordingOC();
            commands.Add(command);

            return commands;
        }
    }

    /// <summary>
    /// Passes takeIndex through with no range check, so the -1 sent by the MonoMVC test UI's Save
    /// button reaches SaveTake as -1.
    /// </summary>
    public class SaveTakeIC : InputCommand
    {
        public SaveTakeIC(int takeIndex)
        {
            this.takeIndex = takeIndex;
        }

        public int takeIndex { get; set; }

        public override bool IsCommandForHistory()
        {
            return false;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            var commands = new List<OutputCommand>();

            var command = new SaveTakeOC(takeIndex);
            commands.Add(command);

            return commands;
        }
    }


    /// <summary>
    /// Its Execute calls EnableRecording on the shared controller; the listener in the test UI also
    /// reacts to this command type.
    /// </summary>
    public class EnableSoundRecorderOC : OutputCommand
    {
        public EnableSoundRecorderOC()
        {
        }

        protected override float Execute(View view)
        {
            RecorderController.Instance.EnableRecording();
            return 0.0f;
        }
    }

    public class DisableSoundRecorderOC : OutputCommand
    {
        public DisableSoundRecorderOC()
        {
        }

        protected override float Execute(View view)
        {
            RecorderController.Instance.DisableRecording();
            return 0.0f;
        }
    }

    public class CheckMicOC : OutputCommand
    {
        public CheckMicOC()
        {
        }

        protected override float Execute(View view)
        {
            RecorderController.Instance.CheckHardware();
            return 0.0f;
        }
    }

    /// <summary>
    /// Execute touches neither the view nor the recorder. The visible response is in the
    /// HandleOC(SoundRecorderErrorOC) listener, which turns the problems indicator red.
    /// </summary>
    public class SoundRecorderErrorOC : OutputCommand
    {
        public SoundRecorderErrorOC()
        {
        }

        protected override float Execute(View view)
        {
            return 0.0f;
        }
    }

    public class StartSoundRecordingOC : OutputCommand
    {
        public StartSoundRecordingOC(RecorderSessionParams sessionParams, int recordingDuration, bool autoSaveOnComplete)
        {
            // Writes the session parameters straight to the shared controller instead of keeping
            // them in a field. Creating this command therefore changes RecorderController state
            // even before Execute runs. The other two arguments are kept and used only in Execute.
            RecorderController.Instance.sessionParams = sessionParams;
            this.recordingDuration = recordingDuration;
            this.autoSaveOnComplete = autoSaveOnComplete;
        }

        public int recordingDuration { get; set; }
        public bool autoSaveOnComplete { get; set; }

        protected override float Execute(View view)
        {
            // Uses the stored duration and auto-save flag; the session parameters were already set
            // when this command was constructed.
            RecorderController.Instance.StartRecording(recordingDuration, autoSaveOnComplete);
            return 0.0f;
        }
    }

    public class SaveTakeOC : OutputCommand
    {
        public SaveTakeOC(int index)
        {
            this.takeIndex = index;
        }

        public int takeIndex { get; set; }

        protected override float Execute(View view)
        {
            // Forwards the stored index unchanged to the controller.
            RecorderController.Instance.SaveTake(takeIndex);
            return 0.0f;
        }
    }
}
