namespace Galrivan.Mobile.Radio.SRead
{
	/// <summary>Reveiver Board Position.</summary>
    public enum ReceiverPosition
    {
        /// <summary>Primary.</summary>
        Primary = 0,
        /// <summary>Right (MC3).</summary>
        MC3Right = 1,
        /// <summary>Left (MC3).</summary>
        MC3Left = 2
    }
}
