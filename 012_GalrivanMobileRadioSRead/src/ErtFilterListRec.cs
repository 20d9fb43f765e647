using System;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Used to store ERT ID and ERT TYPE in the filterlist
    /// </summary>
    public sealed class ErtFilterListRec : IComparable
    {
        #region Fields
        /// <summary>
        /// ert ID
        /// </summary>
        public uint ErtID;

        /// <summary>
        /// ert type used for type filtering at the system level
        /// </summary>
        public ushort ErtTypeMask;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// needed for deep copy
        /// </summary>
        public ErtFilterListRec()
        {

        }

        /// <summary>
        /// Create a new Filter List entry object
        /// </summary>
        /// <param name="ID">ERT ID</param>
        /// <param name="type_mask">Bitmask of acceptable types</param>
        public ErtFilterListRec(UInt32 ID, UInt16 type_mask)
        {
            ErtID = ID;
            ErtTypeMask = type_mask;
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Necessary for Sort function
        /// </summary>
        /// <param name="obj">other object being compared</param>
        /// <returns>If less, else, greater</returns>
        public int CompareTo(Object obj)
        {
            // Sorting calls this for every pair, so a null entry in the list makes the sort throw.
            if (obj == null)
            {
                throw new NullReferenceException("null object in ErtFilterListRec comparison");
            }

            // A non-null object of another type becomes null here and also throws, so a list
            // mixing record types cannot be sorted.
            ErtFilterListRec n = obj as ErtFilterListRec;
            if (n == null)
            {
                throw new NullReferenceException("null record in ErtFilterListRec comparison");
            }

            // Ordering uses ErtID only; two records with the same ID and different type masks
            // compare as equal.
            return (ErtID.CompareTo(n.ErtID));
        }
        #endregion Methods
    }
}
