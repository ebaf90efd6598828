namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// The difficulty level of the active document changed (SetLevelDifficultyIC).
    /// </summary>
    public class SetLevelDifficultyOC : OutputCommand
    {
        public SetLevelDifficultyOC()
        {
        }

        public SetLevelDifficultyOC(int levelDifficulty, int levelDifficultiesCount, int tick = 0) : base(tick)
        {
            this.levelDifficulty = levelDifficulty;
            this.levelDifficultiesCount = levelDifficultiesCount;
        }

        public int levelDifficulty { get; set; }

        public int levelDifficultiesCount { get; set; }

        protected override float Execute(View view)
        {
            return 0f;
        }
    }
}
