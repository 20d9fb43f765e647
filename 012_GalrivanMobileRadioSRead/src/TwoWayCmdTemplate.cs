/*
 * Holds one two-way command template. The constructor checks that exactly 4 parameters and a
 * 48-byte command array are given and keeps both arrays by reference.
 */
using System;

namespace Galrivan.Mobile.Radio.SRead
{
    // Ref: Two-Way Command List PRD, section 5.5.2.2
    internal sealed class TwoWayCmdTemplate
    {
        internal const int CMD_TEMPLATE_NUMPARAMS = 4;
        internal const int CMD_TEMPLATE_LEN = 48;   // length of array in RD command

        internal TwoWayCmdListRec.TwoWayCommandType CmdType;
        internal Byte PktFlagsWithoutTimeSet;
        internal Byte UtilIdNdx;
        internal ushort[] Parameters; // allow bits to roll over. receiving radio will reject invalid action types
        internal Byte[] CmdBytes;

        public TwoWayCmdTemplate(TwoWayCmdListRec.TwoWayCommandType cmdType, Byte pktFlagsWithoutTimeSet, Byte utilIdNdx, ushort[] parameters, Byte[] cmdBytes)
        {
            CmdType = cmdType;
            PktFlagsWithoutTimeSet = pktFlagsWithoutTimeSet;
            UtilIdNdx = utilIdNdx;

            // A wrong length throws ArgumentException. A null array fails on .Length with
            // NullReferenceException instead.
            if (parameters.Length != CMD_TEMPLATE_NUMPARAMS)
                throw new ArgumentException("parameters length must be length " + (CMD_TEMPLATE_NUMPARAMS).ToString());

            Parameters = parameters;

            if (cmdBytes.Length != CMD_TEMPLATE_LEN)
                throw new ArgumentException("cmdBytes length must be " + CMD_TEMPLATE_LEN.ToString());

            CmdBytes = cmdBytes;
        }

    }
}
