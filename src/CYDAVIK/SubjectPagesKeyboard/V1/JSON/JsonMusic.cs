/*
 * Data classes for a music list; each entry names a notes path and a music path.
 */
namespace CYDAVIK.SubjectPagesKeyboard.V1.JSON
{
    public class JsonMusic
    {
        public JsonMusicEntry[] Musics;
    }

    public class JsonMusicEntry
    {
        public string Name { get; set; }
        public string NotesPath { get; set; }
        public string MusicPath { get; set; }
    }
}
