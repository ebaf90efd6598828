/*
 * Carries the result of changing the toolbox's selected container back to the view: the container
 * that is now current and the list from the toolbox's GetChildrenIds, both read right after the
 * change. SelectDrawingModeContainerIC builds one in Execute and one in UnExecute. Its own Execute
 * on the view does no work and returns 0, so any reaction has to read these properties elsewhere.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.ArtActivities.UI.ArtTollBox
{
    public class SelectDrawingModeContainerOC : OutputCommand
    {
        #region PROPERTIES
        /// <summary>
        /// The container returned by toolbox.GetCurrentTools() once the new selected id is set.
        /// </summary>
        public ToolContainer selectedToolContainer
        {
            get;
            set;
        }

        /// <summary>
        /// Taken from ToolBox.GetChildrenIds() at the same moment as selectedToolContainer.
        /// </summary>
        public List<int> toolContainerIds
        {
            get;
            set;
        }
        #endregion

        #region PUBLIC METHODS
        /// <summary>
        /// Default constructor.
        /// </summary>
        public SelectDrawingModeContainerOC()
            : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="selectedToolContainer"></param>
        /// <param name="toolContainerIds"></param>
        public SelectDrawingModeContainerOC(ToolContainer selectedToolContainer, List<int> toolContainerIds)
            : base()
        {
            this.toolContainerIds = toolContainerIds;
            this.selectedToolContainer = selectedToolContainer;
        }
        #endregion

        #region COMMON PUBLIC METHODS
        /// <summary>
        /// Returns the string representation of this instance.
        /// </summary>
        public override string ToString()
        {
            // Reads selectedToolContainer's type, so an instance made with the default constructor
            // and never assigned throws a NullReferenceException here.
            return String.Format("{0}:{1},{2}",
                                 this.GetType().Name,
                                 this.selectedToolContainer.GetType().Name,
                                 this.selectedToolContainer);
        }
        
        /// <summary>
        /// executes output on the view.
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        protected override float Execute(View view)
        {
            return 0;
        }
        #endregion
    }
}
