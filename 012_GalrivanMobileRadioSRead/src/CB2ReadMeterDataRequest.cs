namespace Galrivan.Mobile.Radio.SRead
{
    using System;

    /// <summary>
    /// Request for CB2 Read Meter Data Extension
    /// </summary>
    public class CB2ReadMeterDataRequest : TwoWayCmdListRec
    {
        /// <summary>
        /// Gets the type of command to formulate
        /// </summary>
        public CB2ReadMeterDataSubCommand SubCommandType { get; internal set; }

        /// <summary>
        /// Gets the number of bytes requested
        /// </summary>
        public Byte RequestedData { get; internal set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CB2ReadMeterDataRequest"/> class.
        /// </summary>
        /// <param name="endpointId">
        /// 7 ASCII digit endpoint ID for the target endpoint.
        /// </param>
        /// <param name="endpointType">
        /// Endpoint Type value for the target endpoint.
        /// </param>
        /// <param name="seqNum">
        /// Request Sequence Number can be any value from 0 to 255.
        /// </param>
        /// <param name="setTimeInEndpoint">
        /// Set to true to load the current time into the endpoint.
        /// </param>
        /// <param name="subCommand">
        /// CB2 sub-command
        /// </param>
        /// <param name="requestedData">
        /// Number of requested bytes
        /// </param>
        /// <param name="tag">
        /// Object to be available for the SRead client.
        /// </param>
        public CB2ReadMeterDataRequest( UInt32 endpointId,         
                                        EndpointType endpointType, 
                                        byte seqNum,
                                        bool setTimeInEndpoint,
                                        CB2ReadMeterDataSubCommand subCommand,
                                        Byte requestedData,
                                        object tag = null ) : base ( endpointId, endpointType, seqNum, tag)
        {
            // Zero bytes is allowed only for the RegisterData sub-command; every other sub-command
            // needs 1 to 255 bytes.
            if ( requestedData == 0 &&
                 subCommand != CB2ReadMeterDataSubCommand.RegisterData)
            {
                throw new ArgumentException(string.Format("requested Read Meter Data requested data parameter must be 1 - FF (ID: {0})", (uint) endpointId));
            }

            this.RequestedData = requestedData;
            this.SubCommandType = subCommand;

            this.CmdType = TwoWayCommandType.READ_METER_DATA;
            this.SetTimeInErt = setTimeInEndpoint;
        }
    }
}
