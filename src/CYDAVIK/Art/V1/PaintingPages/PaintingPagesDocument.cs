using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Utils;
using UnityEngine;

namespace CYDAVIK.Art.V1.PaintingPages
{
    public class PaintingPagesDocument : DrawingDocument {

        [NoSerialization] public static PaintingPagesDocument instance;
		public PaintingPagesDocument () 
        {
            instance = this;
			maxCommandInHistory = 20;

            // Reduce command history depending on the system's System Memory Size.
            // Command history can be a memory hog
            int memory = SystemInfo.systemMemorySize;

            if (memory < 520)
            {
                maxCommandInHistory = 5;
            }
            else if (memory < 1000)
            {
                maxCommandInHistory = 10;
            }
		}

        public PaintingPagesDocument(int rasterizedTextLayerId, int dynamicTextLayerId) : this()
        {
            this.rasterizedTextLayerId = rasterizedTextLayerId;
            this.dynamicTextLayerId = dynamicTextLayerId;
        }

        /// <summary>
        /// Layer containing the final text output
        /// </summary>
        public int rasterizedTextLayerId {
            get;
            set;
        }

        /// <summary>
        /// Layer containing the user inputted text that has font and color
        /// </summary>
        public int dynamicTextLayerId {
            get;
            set;
        }
        
            
        public int defaultDrawingLayerId
        {
            get;
            set;
        }
        
        public Layer GetRasterizedLayer()
        {
           
            return layers.GetById(rasterizedTextLayerId);
        }

        public Layer GetDynamicLayer()
        {
            return layers.GetById(dynamicTextLayerId);
        }
        
        public Layer GetDefaultDrawingLayer()
        {
            return layers.GetById(defaultDrawingLayerId);
        }




    }
}
