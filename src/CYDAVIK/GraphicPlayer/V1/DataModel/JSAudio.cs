namespace CYDAVIK.GraphicPlayer.V1.DataModel
{
	/// <summary>
    /// Represent a sound on Mouse flash
    /// </summary>
	public class JSAudio  {
        public int frame;
        public int audioLength;
        public string type;
        public bool loop;
        public float volume;
        public string file;
        public string name;
    }
}
