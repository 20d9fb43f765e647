/*
 * Supplies the media plugin, defaulting lazily to CrossMedia.Current. Assigning another IMedia
 * replaces it, and assigning null restores the default.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Plugins
{
    public static class Media
    {
        static IMedia media;
        public static IMedia Instance
        {
            get
            {
                return media ?? (media = CrossMedia.Current);
            }
            set
            {
                media = value;
            }
        }
    }
}
