/*
 * Describes one GenX read update: either progress (Progress out of Total) for one of three load
 * profiles, or a text message.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Services.GenX
{
    public class GenXReadEvent
    {
        public enum Type
        {
            LoadProfile1Progress,
            LoadProfile2Progress,
            LoadProfile3Progress,
            Message
        }

        public Type EventType { get; set; } = Type.Message;

        public int Progress { get; set; }
        public int Total { get; set; }
        public string Message { get; set; }
    }
}
