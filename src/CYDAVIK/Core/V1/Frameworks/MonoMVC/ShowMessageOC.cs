/*
 * Output command that carries a title and message text and is used by
 * Model.GetEndDocumentCommands. Its own Execute does nothing, so showing the message depends on
 * listeners for this type.
 */
namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    public class ShowMessageOC : OutputCommand
    {
        public ShowMessageOC()
        {
        }

        public ShowMessageOC(string title, string message, int tick = 0) : base(tick)
        {
            this.title = title;
            this.message = message;
        }

        public string title { get; set; }
        public string message { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1},{2}", GetType().Name, title, message);
        }

        protected override float Execute(View view)
        {
            return 0f;
        }
    }
}
