using System;

namespace Galrivan.Mobile.Radio.SRead.NMEASentences
{
    #region NMEASentenceEventArgs class

    /// <summary>
    /// Carries one parsed sentence to event handlers.
    /// </summary>
    public class NMEASentenceEventArgs : EventArgs
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the NMEASentenceEventArgs class.
        /// </summary>
        public NMEASentenceEventArgs(INMEASentence nmeaSentence)
        {
            // The sentence may be one whose IsValid is false; handlers should check it.
            this.NMEASentence = nmeaSentence;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Returns processed NMEASentence Class.
        /// </summary>
        public INMEASentence NMEASentence { get; private set; }
        #endregion
    }
    #endregion

}
