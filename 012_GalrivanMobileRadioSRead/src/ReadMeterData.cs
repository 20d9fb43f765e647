/*
 * Defines the BUP type and count-rate codes. Each member carries a
 * System.ComponentModel.Description whose text is a key built from the enum and member names, such
 * as BupType_Scm, rather than display text. BupType values read as bits: bit 0 marks the SCM+
 * variants, bit 1 the NIM ones and bit 2 FM. So 3 is AM with NIM and SCM+, and 7 is its FM
 * counterpart; values 4 and 5 have no member.
 */
#region Using Directives

using System;

#endregion

namespace Galrivan.Mobile.Radio.SRead
{
    #region BupType enum
    /// <summary>
    /// BUP Type enumeration.
    /// </summary>
    public enum BupType : int
    {
        /// <summary>
        /// SCM
        /// </summary>
        [System.ComponentModel.Description("BupType_Scm")]
        Scm = 0,
        /// <summary>
        /// SCM+
        /// </summary>
        [System.ComponentModel.Description("BupType_ScmPlus")]
        ScmPlus = 1,
        /// <summary>
        /// AMR with NIM + SCM
        /// </summary>
        [System.ComponentModel.Description("BupType_AM_Nim_Scm")]
        AM_Nim_Scm = 2,
        /// <summary>
        /// AMR with NIM + SCM+
        /// </summary>
        [System.ComponentModel.Description("BupType_AM_Nim_ScmPlus")]
        AM_Nim_ScmPlus = 3,
        /// <summary>
        /// FM with NIM + SCM
        /// </summary>
        [System.ComponentModel.Description("BupType_FM_Nim_Scm")]
        FM_Nim_Scm = 6,
        /// <summary>
        /// FM with NIM + SCM+
        /// </summary>
        [System.ComponentModel.Description("BupType_FM_Nim_ScmPlus")]
        FM_Nim_ScmPlus = 7,
    }
    #endregion

    #region CountRate enum
    /// <summary>
    /// Count rate enumeration.
    /// </summary>
    public enum CountRate : int
    {
        /// <summary>
        /// Codes 0-3, 14 and 15 have names built from One plus the code number rather than from a
        /// rate.
        /// </summary>
        [System.ComponentModel.Description("CountRate_One0")]
        One0 = 0,
        [System.ComponentModel.Description("CountRate_One1")]
        One1 = 1,
        [System.ComponentModel.Description("CountRate_One2")]
        One2 = 2,
        [System.ComponentModel.Description("CountRate_One3")]
        One3 = 3,
        /// <summary>
        /// From code 4 through 13 the named rates rise with the code: 2, 5, 10, 20, 25, 40, 50,
        /// 100, 500 and 1000.
        /// </summary>
        [System.ComponentModel.Description("CountRate_Two")]
        Two = 4,
        [System.ComponentModel.Description("CountRate_Five")]
        Five = 5,
        [System.ComponentModel.Description("CountRate_Ten")]
        Ten = 6,
        [System.ComponentModel.Description("CountRate_Twenty")]
        Twenty = 7,
        [System.ComponentModel.Description("CountRate_TwentyFive")]
        TwentyFive = 8,
        [System.ComponentModel.Description("CountRate_Forty")]
        Forty = 9,
        [System.ComponentModel.Description("CountRate_Fifty")]
        Fifty = 10,
        [System.ComponentModel.Description("CountRate_OneHundred")]
        OneHundred = 11,
        [System.ComponentModel.Description("CountRate_FiveHundred")]
        FiveHundred = 12,
        [System.ComponentModel.Description("CountRate_OneThousand")]
        OneThousand = 13,
        [System.ComponentModel.Description("CountRate_One14")]
        One14 = 14,
        [System.ComponentModel.Description("CountRate_One15")]
        One15 = 15
    }
    #endregion
}
