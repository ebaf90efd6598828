/*
 * Data class wrapping an array of timed notes.
 */
namespace CYDAVIK.SubjectPagesKeyboard.V1.JSON
{
    public class JsonTuneNotes
    {
        public JsonNote[] Notes{ get; set; }
    }
}
