namespace CYDAVIK.Core.V1.Frameworks.Serialization
{
    /// <summary>
    /// A pair of whole numbers (e.g. files done of files in all, or a slider's min and max).
    /// </summary>
    public struct Point
    {
        public int x;
        public int y;

        public Point(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
