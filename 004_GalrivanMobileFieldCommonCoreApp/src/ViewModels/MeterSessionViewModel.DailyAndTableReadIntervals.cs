/*
 * Converts interval responses from several endpoint variants into reads on a
 * MeterSessionAdvancedAMR, one handler per response type. Every handler runs the same steps in the
 * same order: record values and status with a command id type, clear the shared AdvancedAMRReads
 * collection, walk the response's intervals from the last index to the first and add each one, set
 * RawRead to "-1" if the collection is still empty, and then build the formatted interval start
 * read. AdvancedAMRReads is state shared across the class, so each handler empties it before
 * adding and inspects it afterwards. The CP handler reads Readings instead of Intervals and stops
 * after the emptiness check, with no formatting step.
 */
using System.Linq;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Helpers;
using Galrivan.Mobile.Comms;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Radio.Communication.SRead;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    public partial class MeterSessionViewModel : ViewModelBase<MeterSession>
    {
        /// <summary>
        /// Handles the twenty-four hourly Centron Bridge channel response under
        /// AdvancedAMRCommandIdType.TwentyFourHour, using the same step sequence as every daily and
        /// table-read handler below, so a change to that sequence normally has to be mirrored in
        /// each of them.
        /// </summary>
        private void Process24HourlyIntervalsResponse(MeterSessionAdvancedAMR advAMR, TwentyFourHourlyChannelIntervalsCentronBridgeResponse twentyFourHourlyResponse)
        {
            // Status is recorded before any reads are touched; the explicit cast to
            // IIntervalResponse is checked at run time and throws InvalidCastException if the
            // response type does not implement it.
            SetResponseValuesAndStatus(advAMR, (IIntervalResponse)twentyFourHourlyResponse, (int)twentyFourHourlyResponse.EndpointType,
                twentyFourHourlyResponse.CollectionTimeUTC,
                AdvancedAMRCommandIdType.TwentyFourHour);

            // Emptying the shared collection first keeps reads from an earlier response out of
            // this one, and it is what lets the emptiness check after the loop reflect only this
            // response.
            AdvancedAMRReads.Clear();

            // The index runs from Count - 1 down to 0, so with three intervals they are handled in
            // the order 2, 1, 0; with no intervals the start value is -1 and the loop body never
            // runs.
            for (int i = twentyFourHourlyResponse.Intervals.Count - 1; i >= 0; i--)
            {
                IntervalReadCentronBridge interval = twentyFourHourlyResponse.Intervals[i];

                // EndpointBaseType, not EndpointType, is cast to the EndpointType enum here; the
                // status call above receives EndpointType as an int, and the two properties are
                // distinct.
                AddIntervalRead(advAMR, (EndpointType)twentyFourHourlyResponse.EndpointBaseType, interval, interval.ReadDateTime);
            }

            // True both when the response held zero intervals and when the add calls put nothing
            // into AdvancedAMRReads, so RawRead carries "-1" in either case.
            if (!AdvancedAMRReads.Any())
            {
                advAMR.RawRead = "-1";
            }

            // Runs last, after the reads are collected, and is given the response's consumption
            // multiplier and interval type along with the base endpoint type.
            SetFormattedIntervalStartReadFromAMR(advAMR, (EndpointType)twentyFourHourlyResponse.EndpointBaseType,
                twentyFourHourlyResponse.ActualConsumptionMultiplier, twentyFourHourlyResponse.IntervalType);
        }

        /// <summary>
        /// Handles adding the 40 Day 100G advanced AMR response to the MeterSessionAdvancedAMR
        /// </summary>
        /// <param name="advAMR">MeterSessionAdvancedAMR being saved</param>
        /// <param name="fortyDaily100GResponse">100G performed command response</param>
        private void Process40DailyIntervalsResponse(MeterSessionAdvancedAMR advAMR,
                                                     FortyDaily100GResponse fortyDaily100GResponse)
        {    
            // Every forty-day overload records AdvancedAMRCommandIdType.FortyDay; which overload
            // runs is decided at compile time by the static type of the response argument.
            SetResponseValuesAndStatus(advAMR, (IIntervalResponse)fortyDaily100GResponse, (int)fortyDaily100GResponse.EndpointType,
                                       fortyDaily100GResponse.CollectionTimeUTC,
                                       AdvancedAMRCommandIdType.FortyDay);

            AdvancedAMRReads.Clear();

            // 100G intervals are walked last to first, so the final entry in the response is added
            // before the first.
            for (int i = fortyDaily100GResponse.Intervals.Count - 1; i >= 0; i--)
            {
                IntervalRead100G interval = fortyDaily100GResponse.Intervals[i];

                AddIntervalRead(advAMR, (EndpointType)fortyDaily100GResponse.EndpointBaseType, interval, interval.ReadDateTime);
            }

            // Marks an empty forty-day result on the AMR record rather than leaving RawRead unset.
            if (!AdvancedAMRReads.Any())
            {
                advAMR.RawRead = "-1";
            }

            // Formatting uses the 100G response's own multiplier and interval type.
            SetFormattedIntervalStartReadFromAMR(advAMR, (EndpointType)fortyDaily100GResponse.EndpointBaseType,
                                                 fortyDaily100GResponse.ActualConsumptionMultiplier, fortyDaily100GResponse.IntervalType);
        }

        /// <summary>
        /// Handles adding the 40 Day 100W advanced AMR response to the MeterSessionAdvancedAMR
        /// </summary>
        /// <param name="advAMR">MeterSessionAdvancedAMR being saved</param>
        /// <param name="fortyDaily100WResponse">100W performed command response</param>
        private void Process40DailyIntervalsResponse(MeterSessionAdvancedAMR advAMR,
                                                     FortyDaily100WResponse fortyDaily100WResponse)
        {
            // Same FortyDay command id as the 100G overload; only the response and interval types
            // differ.
            SetResponseValuesAndStatus(advAMR, (IIntervalResponse)fortyDaily100WResponse, (int)fortyDaily100WResponse.EndpointType,
                                       fortyDaily100WResponse.CollectionTimeUTC,
                                       AdvancedAMRCommandIdType.FortyDay);

            AdvancedAMRReads.Clear();

            // Same reverse walk, over IntervalRead100W entries.
            for (int i = fortyDaily100WResponse.Intervals.Count - 1; i >= 0; i--)
            {
                IntervalRead100W interval = fortyDaily100WResponse.Intervals[i];

                AddIntervalRead(advAMR, (EndpointType)fortyDaily100WResponse.EndpointBaseType, interval, interval.ReadDateTime);
            }

            if (!AdvancedAMRReads.Any())
            {
                advAMR.RawRead = "-1";
            }

            // Follows the emptiness check, so it runs even when RawRead was just set to "-1".
            SetFormattedIntervalStartReadFromAMR(advAMR, (EndpointType)fortyDaily100WResponse.EndpointBaseType,
                                                 fortyDaily100WResponse.ActualConsumptionMultiplier, fortyDaily100WResponse.IntervalType);
        }

        /// <summary>
        /// Handles adding the 40 Day CB1 advanced AMR response to the MeterSessionAdvancedAMR
        /// </summary>
        /// <param name="advAMR">MeterSessionAdvancedAMR being saved</param>
        /// <param name="fortyDailyCB1Response">CB1 performed command response</param>
        private void Process40DailyIntervalsResponse(MeterSessionAdvancedAMR advAMR,
                                                     FortyDailyCentronBridgeResponse fortyDailyCB1Response)
        {
            // CB1 response, again recorded under FortyDay.
            SetResponseValuesAndStatus(advAMR, (IIntervalResponse)fortyDailyCB1Response, (int)fortyDailyCB1Response.EndpointType,
                                       fortyDailyCB1Response.CollectionTimeUTC,
                                       AdvancedAMRCommandIdType.FortyDay);

            AdvancedAMRReads.Clear();

            // Centron Bridge intervals in reverse order; each interval supplies its own
            // ReadDateTime to the add call.
            for (int i = fortyDailyCB1Response.Intervals.Count - 1; i >= 0; i--)
            {
                IntervalReadCentronBridge interval = fortyDailyCB1Response.Intervals[i];

                AddIntervalRead(advAMR, (EndpointType)fortyDailyCB1Response.EndpointBaseType, interval, interval.ReadDateTime);
            }

            if (!AdvancedAMRReads.Any())
            {
                advAMR.RawRead = "-1";
            }

            SetFormattedIntervalStartReadFromAMR(advAMR, (EndpointType)fortyDailyCB1Response.EndpointBaseType,
                                                 fortyDailyCB1Response.ActualConsumptionMultiplier, fortyDailyCB1Response.IntervalType);
        }

        /// <summary>
        /// Handles adding the 40 Day CB2 advanced AMR response to the MeterSessionAdvancedAMR
        /// </summary>
        /// <param name="advAMR">MeterSessionAdvancedAMR being saved</param>
        /// <param name="fortyDailyCB2Response">CB2 performed command response</param>
        private void Process40DailyIntervalsResponse(MeterSessionAdvancedAMR advAMR,
                                                     FortyDailyChannelIntervalsCentronBridgeResponse fortyDailyCB2Response)
        {
            // CB2 channel-interval response, also recorded under FortyDay.
            SetResponseValuesAndStatus(advAMR, (IIntervalResponse)fortyDailyCB2Response, (int)fortyDailyCB2Response.EndpointType,
                                       fortyDailyCB2Response.CollectionTimeUTC,
                                       AdvancedAMRCommandIdType.FortyDay);

            AdvancedAMRReads.Clear();

            // Same reverse walk as the CB1 overload; the interval type is
            // IntervalReadCentronBridge in both.
            for (int i = fortyDailyCB2Response.Intervals.Count - 1; i >= 0; i--)
            {
                IntervalReadCentronBridge interval = fortyDailyCB2Response.Intervals[i];

                AddIntervalRead(advAMR, (EndpointType)fortyDailyCB2Response.EndpointBaseType, interval, interval.ReadDateTime);
            }

            if (!AdvancedAMRReads.Any())
            {
                advAMR.RawRead = "-1";
            }

            SetFormattedIntervalStartReadFromAMR(advAMR, (EndpointType)fortyDailyCB2Response.EndpointBaseType,
                                                 fortyDailyCB2Response.ActualConsumptionMultiplier, fortyDailyCB2Response.IntervalType);
        }

        /// <summary>
        /// Handles adding the Table Read 100G advanced AMR response to the MeterSessionAdvancedAMR
        /// </summary>
        /// <param name="advAMR">MeterSessionAdvancedAMR being saved</param>
        /// <param name="tableRead100GResponse">100G performed command response</param>
        private void ProcessTableReadIntervalsResponse(MeterSessionAdvancedAMR advAMR,
                                                       TableRead100GResponse tableRead100GResponse)
        {
            // Table-read overloads record AdvancedAMRCommandIdType.TableRead but otherwise mirror
            // the forty-day ones step for step.
            SetResponseValuesAndStatus(advAMR, (IIntervalResponse)tableRead100GResponse, (int)tableRead100GResponse.EndpointType,
                                       tableRead100GResponse.CollectionTimeUTC,
                                       AdvancedAMRCommandIdType.TableRead);

            AdvancedAMRReads.Clear();

            // Reverse walk of the 100G table-read intervals.
            for (int i = tableRead100GResponse.Intervals.Count - 1; i >= 0; i--)
            {
                IntervalRead100G interval = tableRead100GResponse.Intervals[i];

                AddIntervalRead(advAMR, (EndpointType)tableRead100GResponse.EndpointBaseType, interval, interval.ReadDateTime);
            }

            if (!AdvancedAMRReads.Any())
            {
                advAMR.RawRead = "-1";
            }

            // Formatting still depends on the base endpoint type cast, as in the other 100G
            // handler.
            SetFormattedIntervalStartReadFromAMR(advAMR, (EndpointType)tableRead100GResponse.EndpointBaseType,
                                                 tableRead100GResponse.ActualConsumptionMultiplier, tableRead100GResponse.IntervalType);
        }

        /// <summary>
        /// Serves more than one command because the caller supplies commandType; it reads voltage
        /// Readings from a CPCommonResponseBase rather than Intervals, and unlike every other
        /// handler here it never calls SetFormattedIntervalStartReadFromAMR.
        /// </summary>
        private void ProcessCPTableAnd20DailyResponse(MeterSessionAdvancedAMR advAMR,
                                             CPCommonResponseBase response, AdvancedAMRCommandIdType commandType)
        {
            // The base response is cast to IIntervalResponse at run time, so any type derived from
            // CPCommonResponseBase that reaches this point must implement that interface.
            SetResponseValuesAndStatus(advAMR, (IIntervalResponse)response, (int)response.EndpointType,
                response.CollectionTimeUTC, commandType);

            AdvancedAMRReads.Clear();

            // Readings are walked from the last index down to 0, matching the interval handlers;
            // an empty list skips the loop entirely.
            for (int i = response.Readings.Count - 1; i >= 0; i--)
            {
                VoltageReading100TCP interval = response.Readings[i];

                // Add100TCPIntervalRead receives no endpoint type, only the reading and its
                // ReadingDateTime.
                Add100TCPIntervalRead(advAMR, interval, interval.ReadingDateTime);
            }

            // This check is the final step for CP responses, so an empty result leaves RawRead as
            // "-1" and nothing else.
            if (!AdvancedAMRReads.Any())
            {
                advAMR.RawRead = "-1";
            }
        }


        /// <summary>
        /// Handles adding the Table Read 100W advanced AMR response to the MeterSessionAdvancedAMR
        /// </summary>
        /// <param name="advAMR">MeterSessionAdvancedAMR being saved</param>
        /// <param name="tableRead100WResponse">100W performed command response</param>
        private void ProcessTableReadIntervalsResponse(MeterSessionAdvancedAMR advAMR,
                                                       TableRead100WResponse tableRead100WResponse)
        {
            // 100W table read, recorded under TableRead.
            SetResponseValuesAndStatus(advAMR, (IIntervalResponse)tableRead100WResponse, (int) tableRead100WResponse.EndpointType,
                tableRead100WResponse.CollectionTimeUTC,
                AdvancedAMRCommandIdType.TableRead);

            AdvancedAMRReads.Clear();

            // Reverse walk over IntervalRead100W entries, as in the forty-day 100W handler.
            for (int i = tableRead100WResponse.Intervals.Count - 1; i >= 0; i--)
            {
                IntervalRead100W interval = tableRead100WResponse.Intervals[i];

                AddIntervalRead(advAMR, (EndpointType)tableRead100WResponse.EndpointBaseType, interval, interval.ReadDateTime);
            }

            if (!AdvancedAMRReads.Any())
            {
                advAMR.RawRead = "-1";
            }

            // Uses the 100W response's multiplier and interval type.
            SetFormattedIntervalStartReadFromAMR(advAMR, (EndpointType)tableRead100WResponse.EndpointBaseType,
                tableRead100WResponse.ActualConsumptionMultiplier, tableRead100WResponse.IntervalType);
        }

        /// <summary>
        /// Handles adding the Table Read CB1 advanced AMR response to the MeterSessionAdvancedAMR
        /// </summary>
        /// <param name="advAMR">MeterSessionAdvancedAMR being saved</param>
        /// <param name="tableReadCB1Response">CB1 performed command response</param>
        private void ProcessTableReadIntervalsResponse(MeterSessionAdvancedAMR advAMR,
                                                       TableReadCentronBridgeResponse tableReadCB1Response)
        {
            // CB1 table read, recorded under TableRead.
            SetResponseValuesAndStatus(advAMR, (IIntervalResponse)tableReadCB1Response, (int)tableReadCB1Response.EndpointType,
                                       tableReadCB1Response.CollectionTimeUTC,
                                       AdvancedAMRCommandIdType.TableRead);

            AdvancedAMRReads.Clear();

            // Reverse walk over the CB1 table-read intervals.
            for (int i = tableReadCB1Response.Intervals.Count - 1; i >= 0; i--)
            {
                IntervalReadCentronBridge interval = tableReadCB1Response.Intervals[i];

                AddIntervalRead(advAMR, (EndpointType)tableReadCB1Response.EndpointBaseType, interval, interval.ReadDateTime);
            }

            if (!AdvancedAMRReads.Any())
            {
                advAMR.RawRead = "-1";
            }

            SetFormattedIntervalStartReadFromAMR(advAMR, (EndpointType)tableReadCB1Response.EndpointBaseType,
                                                 tableReadCB1Response.ActualConsumptionMultiplier, tableReadCB1Response.IntervalType);
        }

        /// <summary>
        /// Handles adding the Table Read CB2 advanced AMR response to the MeterSessionAdvancedAMR
        /// </summary>
        /// <param name="advAMR">MeterSessionAdvancedAMR being saved</param>
        /// <param name="tableReadCB2Response">CB2 performed command response</param>
        private void ProcessTableReadIntervalsResponse(MeterSessionAdvancedAMR advAMR,
                                                       TableReadChannelIntervalsCentronBridgeResponse tableReadCB2Response)
        {
            // CB2 table read, recorded under TableRead.
            SetResponseValuesAndStatus(advAMR, (IIntervalResponse)tableReadCB2Response, (int)tableReadCB2Response.EndpointType,
                                       tableReadCB2Response.CollectionTimeUTC,
                                       AdvancedAMRCommandIdType.TableRead);

            AdvancedAMRReads.Clear();

            // Same reverse Centron Bridge walk as the CB1 table-read overload.
            for (int i = tableReadCB2Response.Intervals.Count - 1; i >= 0; i--)
            {
                IntervalReadCentronBridge interval = tableReadCB2Response.Intervals[i];

                AddIntervalRead(advAMR, (EndpointType)tableReadCB2Response.EndpointBaseType, interval, interval.ReadDateTime);
            }

            if (!AdvancedAMRReads.Any())
            {
                advAMR.RawRead = "-1";
            }

            // Final step, taken whether or not any reads were added.
            SetFormattedIntervalStartReadFromAMR(advAMR, (EndpointType)tableReadCB2Response.EndpointBaseType,
                                                 tableReadCB2Response.ActualConsumptionMultiplier, tableReadCB2Response.IntervalType);
        }
    }
}
