using System.ComponentModel;

namespace Galrivan.Mobile.Common.Interfaces
{
    /// <summary>
    /// Code value and translation.
    /// </summary>
    public interface ICode : INotifyPropertyChanged
    {
        #region Properties

        /// <summary>
        /// Main code
        /// </summary>
        string Code { get; set; }


        /// <summary>
        /// Translation of main code
        /// </summary>
        string Translation { get; set; }

        /// <summary>
        /// For convenience when displaying the code and translation together in UI. e.g. "00-A"
        /// </summary>
        string CodeAndTranslation { get; }

        /// <summary>
        /// Was code selected
        /// </summary>
        bool Checked { get; set; }
        #endregion Properties
    }
}
