using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using System;
using System.IO;
using SQLite;
using Xamarin.Forms;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// A photo taken of a meter, stored with its image bytes and uploaded with the route.
    /// </summary>
    public class Photo : AzureTableEntityBase, IRouteTable
    {
        private string m_MeterId;
        private string m_RouteId;
        private PhotoType m_PhotoType;
        private string m_Description;
        private byte[] m_Image;
        private bool m_IsDirty;
        private bool m_IsUpdating;
        private TakePhotoStatus m_PhotoStatus;
        private DateTime m_DateTimeUTC;
        private string m_Comments;

        public Photo() : base() { }

        public Photo(string meterId, PhotoType photoType, string routeId) : this()
        {
            m_MeterId = meterId;
            m_PhotoType = photoType;
            m_RouteId = routeId;
        }

        [Indexed]
        public string MeterId { get => m_MeterId; set => Set(ref m_MeterId, value); }

        [Indexed]
        public string RouteId { get => m_RouteId; set => Set(ref m_RouteId, value); }

        public PhotoType PhotoType { get => m_PhotoType; set => Set(ref m_PhotoType, value); }

        /// <summary>
        /// The photo's label (e.g. "As Found Meter"); null while none is chosen.
        /// </summary>
        public string Description { get => m_Description; set { if (Set(ref m_Description, value)) IsDirty = true; } }

        /// <summary>
        /// The picture as it is stored (JPEG bytes).
        /// </summary>
        public byte[] Image { get => m_Image; set => Set(ref m_Image, value); }

        /// <summary>
        /// When the picture was taken (UTC).
        /// </summary>
        public DateTime DateTimeUTC { get => m_DateTimeUTC; set => Set(ref m_DateTimeUTC, value); }

        /// <summary>
        /// The reader's comments on the photo.
        /// </summary>
        public string Comments { get => m_Comments; set { if (Set(ref m_Comments, value)) IsDirty = true; } }

        /// <summary>
        /// The picture for an Image view (null while there is none); not stored.
        /// </summary>
        [Ignore]
        public ImageSource ImageSource => Image == null ? null : ImageSource.FromStream(() => new MemoryStream(Image));

        /// <summary>
        /// Set when the description changed since the photo was last saved; not stored.
        /// </summary>
        [Ignore]
        public bool IsDirty { get => m_IsDirty; set => Set(ref m_IsDirty, value); }

        /// <summary>
        /// True while the picture file is being read into Image; not stored.
        /// </summary>
        [Ignore]
        public bool IsUpdating { get => m_IsUpdating; set => Set(ref m_IsUpdating, value); }

        /// <summary>
        /// Outcome of taking the picture; not stored.
        /// </summary>
        [Ignore]
        public TakePhotoStatus PhotoStatus { get => m_PhotoStatus; set => Set(ref m_PhotoStatus, value); }
    }
}
