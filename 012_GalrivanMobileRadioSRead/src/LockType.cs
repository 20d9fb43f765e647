namespace Galrivan.Mobile.Radio.SRead
{
	/// <summary>Types of Cipher Locks.</summary>
    public enum LockType : byte
    {
        /// <summary>No Lock (Open Communication).</summary>
        [System.ComponentModel.Description("LockType_NoLock")]
        NoLock = 0x00,
        /// <summary>Soft Lock (Limited Commands with SRead).</summary>
        [System.ComponentModel.Description("LockType_SoftLock")]
        SoftLock = 0x01,
        /// <summary>Hard Lock (No Commands with SRead).</summary>
        [System.ComponentModel.Description("LockType_HardLock")]
        HardLock = 0x02,
        /// <summary>Secure Lock (No Commands with SRead).</summary>
        [System.ComponentModel.Description("LockType_Secure_Lock")]
        Secure_Lock = 0x03,
        /// <summary>Invalid.</summary>
        [System.ComponentModel.Description("LockType_Invalid")]
        Invalid = 0xFF
    }
}
