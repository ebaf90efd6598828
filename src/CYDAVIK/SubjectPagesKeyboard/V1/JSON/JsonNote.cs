/*
 * Data class for one note: an ID with begin and end times.
 */
namespace CYDAVIK.SubjectPagesKeyboard.V1.JSON
{
    public class JsonNote
    {
        public string Id { get; set; }
        public float Begin { get; set; }
        public float End { get; set; }
    }
}
