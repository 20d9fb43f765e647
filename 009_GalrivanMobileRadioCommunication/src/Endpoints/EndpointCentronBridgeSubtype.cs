namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// EP type subtypes for CB
    /// </summary>
    public enum EndpointCentronBridgeSubtype
    {
        /// <summary>
        /// CB Phase 1 Single Phase.
        /// </summary>
        Phase1SinglePhase = 0x00,
        /// <summary>
        /// CB Phase 1 Poly Phase.
        /// </summary>
        Phase1PolyPhase = 0x04,
        /// <summary>
        /// CB Phase 2 Single Phase.
        /// </summary>
        Phase2SinglePhase = 0x06,
        /// <summary>
        /// CB Phase 2 Poly Phase.
        /// </summary>
        Phase2PolyPhase = 0x08
    }
}
