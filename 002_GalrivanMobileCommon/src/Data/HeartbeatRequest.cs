using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// Status message sent periodically by the handheld. It is not a table entity, so it is
    /// serialized for sending and never stored locally.
    /// </summary>
    public class HeartbeatRequest
    {
        /// <summary>
        /// Unique Id (hash + salt) to identify the data
        /// collector. Should be persisted locally (SQlite)
        /// and be used whenever SyncHistory is invoked.
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// Phone Id
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// Application version
        /// </summary>
        public string ApplicationVersion { get; set; }

        /// <summary>
        /// Serial number of the Galrivan USB stick
        /// </summary>
        public string GalrivanRadioId { get; set; }

        /// <summary>
        /// Dependency Injected GalrivanRadio variant name
        /// </summary>
        public string GalrivanRadioPlatform { get; set; }

        /// <summary>
        /// Current DateTime in UTC
        /// </summary>
        public DateTimeOffset CurrentDateTimeUtc { get; set; }

        /// <summary>
        /// Last successful sync
        /// </summary>
        public DateTimeOffset LastSyncTimeUtc { get; set; }

        /// <summary>
        /// Carries a completion time alongside LastSyncTimeUtc; it is not derived from it.
        /// </summary>
        public DateTimeOffset LastCompletedDateTimeUtc { get; set; }

        /// <summary>
        /// Last Done Count
        /// </summary>
        public int DoneCount { get; set; }

        /// <summary>
        /// Last NotDone Count
        /// </summary>
        public int NotDoneCount { get; set; }

        /// <summary>
        /// Client OS
        /// Easily retreive client's OS with Xamarin.Forms' Device.RuntimePlatform property.
        /// Possible value: iOS, Android, UWP
        /// </summary>
        public string OS { get; set; }

        /// <summary>
        /// Target Idiom
        /// Easily retreive Idiom with Xamarin.Forms' device.Idiom property. Possible value: Default, Desktop, Phone, Tablet, TV, Watch.
        /// </summary>
        public string Idiom { get; set; }


        /// <summary>
        /// Gps Breadcrumb list
        /// </summary>
        public List<GpsBreadcrumb> GpsBreadcrumbs { get; set; }
    }
}
