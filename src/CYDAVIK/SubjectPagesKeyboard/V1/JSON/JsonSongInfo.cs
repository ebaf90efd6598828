/*
 * Data class for a song: its name, music path and timed notes.
 */
namespace CYDAVIK.SubjectPagesKeyboard.V1.JSON
{
    public class JsonSongInfo
    {
        public string name;
        public string musicPath;
        public JsonNote[] notes;
    }
}
