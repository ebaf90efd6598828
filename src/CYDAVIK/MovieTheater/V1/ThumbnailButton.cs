/*
 * Grid tile that reacts to clicks by its type. An ordinary tile logs its activity id. A Play All
 * tile asks its owning page, set when the tile is created, for the current tab's video urls and
 * logs how many there are.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.MovieTheater.V1
{
    public class ThumbnailButton : MonoBehaviour, IPointerClickHandler
    {
        public enum ButtonType : int
        {
            ORDINARY = 0,
            PLAY_ALL = 1,
        }

        private MovieButtonInfo m_movieButtonInfo;

        public MovieButtonInfo buttonInfo
        {
            get
            {
                return m_movieButtonInfo;
            }
            set
            {
                m_movieButtonInfo = value;
            }
        }
        
        public MoviesDynamicGridPage mvDynGridMenu { get; set; }
        public ButtonType type { get; set; }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (type == ButtonType.ORDINARY)
                Debug.Log("Button Id: " + buttonInfo.buttonStruct.id);
            else
            {
                Debug.Log("Play All");
                // The page reference is set when the grid is built, so this branch only logs an
                // error for a tile created some other way.
                if (mvDynGridMenu != null)
                {
                    string[] videos = mvDynGridMenu.GetVideosIds();
                    Debug.Log("Movies count: " + videos.Length);
                }
                else
                {
                    Debug.LogError("MoviesDynamicGridMenu doesn't set for button!");
                }
            }
        }
    }
}
