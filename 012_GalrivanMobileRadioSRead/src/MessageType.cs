namespace Galrivan.Mobile.Radio.SRead
{
	/// <summary>User message types.</summary>
    public enum MessageType
    {
        /// <summary>Data specifications</summary>
        Data_Specifications = 1,
        /// <summary>Encrypted data specifications</summary>
        Encrypted_Specifications = 2
    }
}
