/*
 * Wraps a ReadMethod value with a fixed display label that ToString returns, plus a settable Used
 * flag that starts out true.
 */
using Galrivan.Mobile.Common.Enumerations;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers.NewService
{
    public class ReadMethodsNSHelper
    {
        const string m_KeyedDescription = "Keyed";
        const string m_WalkbyDescription = "Walk-by";
        const string m_WandDescription = "Wand";
        const string m_OpticalDescription = "Optical";

        public ReadMethod RMethod;
        string m_Description;

        public ReadMethodsNSHelper(ReadMethod rm)
        {
            RMethod = rm;
            // Only Manual, WalkBy, ScannedRemote and Optical get a label below; any other
            // ReadMethod keeps this initial value, and ToString returns it unchanged.
            m_Description = "";
            if (RMethod == ReadMethod.Manual)
            {
                // Manual is shown as Keyed, so the label does not follow the enum name here.
                m_Description = m_KeyedDescription;
            }
            if (RMethod == ReadMethod.WalkBy)
            {
                m_Description = m_WalkbyDescription;
            }
            if (RMethod == ReadMethod.ScannedRemote)
            {
                m_Description = m_WandDescription;
            }
            if (RMethod == ReadMethod.Optical)
            {
                m_Description = m_OpticalDescription;
            }
            Used = true;
        }

        public bool Used { get; set; }

        public override string ToString()
        {
            return m_Description;
        }
    }
}
