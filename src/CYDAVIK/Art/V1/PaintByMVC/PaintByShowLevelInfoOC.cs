/*
 * Output command carrying a level's info together with a width and height. Its Execute leaves the
 * view unchanged and returns 0, so these values are only data held on the command.
 */
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class PaintByShowLevelInfoOC : OutputCommand
    {
        public PaintByShowLevelInfoOC()
        {

        }

        public PaintByShowLevelInfoOC(PaintByLevelInfo paintByLevelInfo, int width, int height)
        {
            this.paintByLevelInfo = paintByLevelInfo;
            this.width = width;
            this.height = height;
        }

        public PaintByLevelInfo paintByLevelInfo { get; set; }

        public int width { get; set; }
        public int height { get; set; }

        protected override float Execute(View view)
        {
            return 0;
        }
    }
}
