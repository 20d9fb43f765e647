using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using SQLite;


namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// This class is managed the survey informations in the meter session.
    /// </summary>
    public class MeterSurveyInfo : AzureTableEntityBase, IRouteTable
    {
        /// <summary>
        /// Backing member for the RouteId property.
        /// </summary>
        private string m_RouteId;

        /// <summary>
        /// Backing member for the MeterId property.
        /// </summary>
        private string m_meterId;

        /// <summary>
        /// Backing member for the TypeOfSurvey property.
        /// </summary>
        private SurveyType m_TypeOfSurvey;

        /// <summary>
        /// Backing member for the SurveyResult property.
        /// </summary>
        private SurveyResults m_SurveyResult;

        /// <summary>
        /// Backing member for the SurveyResponse property.
        /// </summary>
        private string m_SurveyResponse;

        /// <summary>
        /// Backing member for the SurveyExpectedResponse property.
        /// </summary>
        private string m_SurveyExpectedResponse;

        /// <summary>
        /// Backing member for the SurveyFreeformResponse property.
        /// </summary>
        private string m_SurveyFreeformResponse;

        /// <summary>
        /// Display indicator.
        /// </summary>
        private SurveyDisplayIndicator m_SurveyDisplayInd;
        
         /// <summary>
        /// Backing member for the UpdatedAtTicksForTransport property.
        /// </summary>
        private string m_UpdatedAtTicksForTransport;

        #region Properties

        /// <summary>
        /// Gets or sets RouteId.
        /// </summary>
        [Indexed(Unique = false)]
        public string RouteId
        {
            // Indexed but not unique, so every survey answer of a route can be fetched at once.
            get => m_RouteId;

            set => Set(ref m_RouteId, value);
        }

        /// <summary>
        /// Gets or sets MeterId.
        /// </summary>
        [Indexed(Unique = false)]
        public string MeterId
        {
            // Indexed but not unique: one meter can hold several survey answers, one for each
            // survey type.
            get => m_meterId;

            set => Set(ref m_meterId, value);
        }

        /// <summary>
        /// Gets or sets TypeOfSurvey.
        /// </summary>
        public SurveyType TypeOfSurvey
        {
            get => m_TypeOfSurvey;

            set => Set(ref m_TypeOfSurvey, value);
        }

        /// <summary>
        /// Gets or sets SurveyResult.
        /// </summary>
        public SurveyResults SurveyResult
        {
            get => m_SurveyResult;
            set => Set(ref this.m_SurveyResult, value);
        }

        /// <summary>
        /// Gets or sets SurveyResponse.
        /// </summary>
        public string SurveyResponse
        {
            get => m_SurveyResponse;

            set => Set(ref m_SurveyResponse, value);
        }

        /// <summary>
        /// Gets or sets SurveyExpectedResponse.
        /// </summary>
       public string SurveyExpectedResponse
       {
            // Stored beside SurveyResponse so the given answer can be compared with the expected
            // one.
            get => this.m_SurveyExpectedResponse;

            set => Set(ref this.m_SurveyExpectedResponse, value);
       }

        /// <summary>
        /// Gets or sets SurveyFreeformResponse.
        /// </summary>
       public string SurveyFreeformResponse
       {
            get => m_SurveyFreeformResponse;

            set => Set(ref m_SurveyFreeformResponse, value);
        }

        /// <summary>
        /// Controls how the survey is shown; it is stored and notifies like the other columns.
        /// </summary>
        public SurveyDisplayIndicator SurveyDisplayInd
        {
            get => m_SurveyDisplayInd;

            set => Set(ref m_SurveyDisplayInd, value);
        }
        
        /// <summary>
        /// Gets or sets UpdatedAtTicksForTransport.
        /// </summary>
        [Ignore]
        public string UpdatedAtTicksForTransport
        {
            // Marked Ignore, so it is not stored locally and only carries an update stamp during
            // transport.
            get => m_UpdatedAtTicksForTransport;

            set => m_UpdatedAtTicksForTransport = value;
        }

        #endregion
    }
}
