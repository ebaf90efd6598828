using UnityEngine;
using CYDAVIK.Core.V1.UI;

namespace CYDAVIK.Puzzles.V1.Cutout
{
    /// <summary>The level selector of the cutout puzzles.</summary>
    public class CutoutLevelSelector : LevelSelector
    {
        public static new CutoutLevelSelector Create()
        {
            GameObject container = new GameObject(CONTAINER_NAME);
            return container.AddComponent<CutoutLevelSelector>();
        }

        protected override void Start()
        {
            base.Start();

            LevelSelectorView view = FindObjectOfType<LevelSelectorView>();
            if (view != null)
            {
                view.SetPuzzleType(LevelSelectorView.PuzzleType.CUTOUT, 1);
            }
        }
    }
}
