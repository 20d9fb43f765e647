using System;
using System.Collections.ObjectModel;
using System.Linq;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Data
{

    /// <summary>
    /// Represents a map location suitable for use as a <see cref="Xamarin.Forms.Maps.Pin"/>
    /// </summary>
    public class Location : EntityBase, ILocation
    {
        public Location(string id, Position position)
        {
            Id = id;
            Geolocation = position;
        }
        
        /// <summary>
        /// Read-only field: the collection instance never changes, so HasChildren and any bindings
        /// stay tied to the same list.
        /// </summary>
        private readonly ObservableCollection<ILocation> _children = new ObservableCollection<ILocation>();
        public ObservableCollection<ILocation> Children => _children;

        private double m_ZoomLevel;

        /// <summary>
        /// Indicates the current zoom level of this location
        /// </summary>
        public double ZoomLevel
        {
            get => m_ZoomLevel;
            set => Set(ref m_ZoomLevel, value, nameof(ZoomLevel));
        }

        /// <summary>
        /// Indicates that there are children underneath this location
        /// </summary>
        public bool HasChildren => Children.Any();

        /// <summary>
        /// Resets this location to be ready for grouping
        /// </summary>
        public void Reset()
        {
            IsGroupingComplete = false;
            IsTopLevel = false;
            Parent = null;
        }

        private bool m_IsGrouped;
        /// <summary>
        /// Indicates that this node has been checked for grouping.  This helps optimize recursed grouping to ignore already evaluated nodes.
        /// </summary>
        public bool IsGroupingComplete
        {
            get => m_IsGrouped;
            set => Set(ref m_IsGrouped, value, nameof(IsGroupingComplete));
        }

        private bool m_IsTopLevel;
        /// <summary>
        /// Indicates that this node is a top level node
        /// </summary>
        public bool IsTopLevel
        {
            get => m_IsTopLevel;
            set => Set(ref m_IsTopLevel, value, nameof(IsTopLevel));
        }
        

        private string m_Id;
        /// <summary>
        /// Returns the human readable identifier for the meter
        /// </summary>
        public string Id
        {
            get => m_Id;
            set => Set(ref m_Id, value, nameof(Id));
        }

        private int m_Iteration;
        /// <summary>
        /// Indicates the grouping iteration of this location
        /// </summary>
        public int Iteration
        {
            get => m_Iteration;
            set => Set(ref m_Iteration, value, nameof(Iteration));
        }

        private ReadConditionType m_ReadCondition;
        /// <summary>
        /// Indicates what the last resulting condition was associated with the meter.
        /// </summary>
        public virtual ReadConditionType ReadCondition
        {
            get => m_ReadCondition;
            set
            {
                Set(ref m_ReadCondition, value, nameof(ReadCondition));
            }
        }

        private MeterReadStatus m_ReadStatus;

        /// <summary>
        /// Shows past a threshold of the founds meters that have been read
        /// </summary>
        public virtual MeterReadStatus ReadStatus
        {
            get => m_ReadStatus;
            set
            {
                Set(ref m_ReadStatus, value, nameof(ReadStatus));
            }
        }

        private ILocation m_Parent;
        /// <summary>
        /// Returns the parent location
        /// </summary>
        public ILocation Parent
        {
            get => m_Parent;
            set => Set(ref m_Parent, value, nameof(Parent));
        }

        private const int ICON_SIZE = 16;
        private const int ITERATION_PADDING = 16;

        /// <summary>
        /// Returns the padding in pixels for the location
        /// </summary>
        /// <returns></returns>
        private int GetPadding()
        {
            // At zoom 15 or more the zoom term drops out, so the padding depends only on
            // Iteration.
            if (ZoomLevel >= 15d)
            {
                return 1 + ITERATION_PADDING * Iteration;
            }

            // Every zoom step below 15 adds one pixel, as does every iteration step times 16; for
            // example zoom 12 and Iteration 1 give 1 + 3 + 16 = 20. A fractional zoom such as 12.5
            // is truncated to 2.
            int padding = 1 + (int)(15d - ZoomLevel) + ITERATION_PADDING * Iteration;
            return padding;
        }
        

        /// <summary>
        /// Rounds Point to the nearest multiple of the cell size (padding plus the 16-pixel icon),
        /// so nearby locations land on the same grid point and can be grouped together.
        /// </summary>
        public Point NearestPoint
        {
            get
            {
                // With padding 1 the cell is 17; Point.X 25 leaves remainder 8, which is below 17
                // / 2 = 8 (integer division), so it rounds up to 34. Point.X 24 leaves remainder 7
                // and rounds down to 17.
                int iconSize = GetPadding() + ICON_SIZE;
                // Adding iconSize before the second modulus keeps the remainder in [0, iconSize)
                // even for negative coordinates, so subtracting it always lands on a grid point
                // at or below Point.
                double xModulus = ((Point.X % iconSize) + iconSize) % iconSize;
                double yModulus = ((Point.Y % iconSize) + iconSize) % iconSize;
                Point nearestPoint = new Point();

                if (xModulus >= iconSize / 2)
                {
                    nearestPoint.X = Point.X - xModulus + iconSize;
                }
                else
                {
                    nearestPoint.X = Point.X - xModulus;
                }
                if (yModulus >= iconSize / 2)
                {
                    nearestPoint.Y = Point.Y - yModulus + iconSize;
                }
                else
                {
                    nearestPoint.Y = Point.Y - yModulus;
                }
                
                return nearestPoint;
            }
        }

        private Point m_Point;
        /// <summary>
        /// Indicates the point
        /// </summary>
        public Point Point
        {
            get => m_Point;
            set => Set(ref m_Point, value, nameof(Point));
        }

        private bool m_Visible;
        public bool Visible
        {
            get => m_Visible;
            set => Set(ref m_Visible, value, nameof(Visible));
        }

        private Position m_Position;
        public Position Geolocation
        {
            get => m_Position;
            set => Set(ref m_Position, value, nameof(Geolocation));
        }

        public bool HasOutstandingRequiredAdvancedAMRs { get; }
        public bool HasOutstandingExtended { get; }
        public bool HasOutstandingPrompted { get; }



        /// <summary>
        /// Turns the read status into the state used to pick the icon; any status not matched below
        /// gives NotSet.
        /// </summary>
        public MeterSessionState ImageState
        {
            get
            {
                var returnValue = MeterSessionState.NotSet;

                switch (ReadStatus)
                {
                    case MeterReadStatus.Read:
                        returnValue = MeterSessionState.Read;
                        break;
                    case MeterReadStatus.Partial:
                        returnValue = MeterSessionState.Interim;
                        break;
                    case MeterReadStatus.Missed:

                        // For a bad read, a pending prompt wins over the AMR states. If neither
                        // applies, the result stays NotSet.
                        if (HasOutstandingPrompted)
                        {
                            returnValue = MeterSessionState.UnreadManual;
                        }
                        else if (HasOutstandingRequiredAdvancedAMRs)
                        {
                            if (HasOutstandingExtended)
                            {
                                returnValue = MeterSessionState.UnreadRequiredExtended2Way;
                            }
                            else
                            {
                                returnValue = MeterSessionState.UnreadRequired2Way;
                            }
                        }
                        break;
                }
                return returnValue;
            }
        }

        /// <summary>
        /// These members go straight to the parent, so reading them on a location whose Parent is
        /// null, such as one just reset, throws.
        /// </summary>
        public string FullName => m_Parent.FullName;
        public string FullAddress => m_Parent.FullAddress;
        public string MeterNumber => m_Parent.MeterNumber;
        public uint EndpointId => m_Parent.EndpointId;
        public bool HasTamper { get; }
        public bool HasValidationFailure { get; }

    }
}
