/*
 * Builds six fixed-width text rows describing the current meter session, driven by a list of
 * display configuration items loaded from the repository; each item places one field's text at a
 * row and column. The constructor loads that list and subscribes to the current model manager, so
 * a change to the current meter session info triggers Reload. Reload lays each item into a
 * 45-character space-filled buffer per row, using GetDisplayString to choose and slice the field's
 * text and StringBuilderReplaceAt to overwrite characters. It then trims each row and passes it to
 * the base class Set under that row property's name. Dispose detaches the event handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Helpers;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.AppControllers;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
	/// <summary>
	/// Call Dispose when finished with an instance, because the handler attached in the constructor
	/// lets the model manager's event keep a reference to this object.
	/// </summary>
	public class DisplayConfigurationManager : EntityBase, IDisposable
	{
		private ICurrentModelManager m_CurrentModelManager;
		private IRepository m_Repository;

		/// <summary>
		/// Each item carries a 1-based Row and Column, the Field to show, and the Offset and Length
		/// used to slice that field's text; later items in the list overwrite earlier ones where
		/// they overlap.
		/// </summary>
		private List<DisplayConfigurationItem> m_Configuration;

		/// <summary>
		/// The six row fields hold the last published, right-trimmed row text and are null until
		/// Reload first runs.
		/// </summary>
		private string m_Row1;
		private string m_Row2;
		private string m_Row3;
		private string m_Row4;
		private string m_Row5;
		private string m_Row6;

		/// <summary>
		/// These fields cache the last meter type code and its looked-up description, so the
		/// code-table search only reruns when the meter type changes between renders. They start as
		/// empty strings, so a meter type of "" matches at once and skips the lookup, which would
		/// give the same result anyway.
		/// </summary>
		private string cachedMeterTypeCode = "";
		private string cachedMeterTypeCodeDescription = "";

		public DisplayConfigurationManager(ICurrentModelManager currentModelManager, IRepository repository)
		{
			m_CurrentModelManager = currentModelManager;
			// The subscription is removed in Dispose.
			m_CurrentModelManager.PropertyChanged += CurrentModelManager_PropertyChanged;

			m_Repository = repository;

			// Only the configuration is loaded here; the row properties stay null until Reload is
			// called, either directly or by the property-change handler.
			Initialize();
		}

		private void CurrentModelManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Reacts only when the changed property is CurrentMeterSessionInfo, the new value is
			// non-null and the manager reports MeterSessionChanged; false keeps the already loaded
			// configuration instead of re-reading it.
			if (e.PropertyName == nameof(m_CurrentModelManager.CurrentMeterSessionInfo) && m_CurrentModelManager.CurrentMeterSessionInfo != null && m_CurrentModelManager.MeterSessionChanged)
			{
				Reload(false);
			}
		}

		private void Initialize()
		{
			// Replaces the whole list, so items added or removed in the repository show up on the
			// next Reload(true).
			m_Configuration = m_Repository.GetDisplayConfigurationItems();
		}

		/// <summary>
		/// Row1 through Row6 are read-only views of the fields that Reload fills.
		/// </summary>
		public string Row1
		{
			get { return m_Row1; }
		}


		public string Row2
		{
			get { return m_Row2; }
		}


		public string Row3
		{
			get { return m_Row3; }
		}


		public string Row4
		{
			get { return m_Row4; }
		}


		public string Row5
		{
			get { return m_Row5; }
		}


		public string Row6
		{
			get { return m_Row6; }
		}


		public void Reload(bool forceRefresh = false)
		{
			// The repository is read again only when no list is held or the caller forces it.
			if (m_Configuration == null || forceRefresh)
			{
				Initialize();
			}

			// One 45-space buffer per display row; configItem.Row is 1-based, so Row 1 maps to
			// rows[0] and Row 6 to rows[5].
			StringBuilder[] rows = { new StringBuilder(String.Empty.PadLeft(45), 45), new StringBuilder(String.Empty.PadLeft(45), 45), new StringBuilder(String.Empty.PadLeft(45), 45), new StringBuilder(String.Empty.PadLeft(45), 45), new StringBuilder(String.Empty.PadLeft(45), 45), new StringBuilder(String.Empty.PadLeft(45), 45) };

			foreach (DisplayConfigurationItem configItem in m_Configuration)
			{
				// Each column is two characters wide, so Column 20 starts at index 38; a
				// 10-character value there fills indexes 38 to 44, and its last three characters
				// are dropped because the buffer never grows.
				StringBuilderReplaceAt(ref rows[configItem.Row - 1], (configItem.Column - 1) * 2, GetDisplayString(configItem));
			}

			// TrimEnd removes the unused padding, so a row with no items becomes an empty string
			// rather than 45 spaces.
			Set(nameof(Row1), ref m_Row1, rows[0].ToString().TrimEnd());
			Set(nameof(Row2), ref m_Row2, rows[1].ToString().TrimEnd());
			Set(nameof(Row3), ref m_Row3, rows[2].ToString().TrimEnd());
			Set(nameof(Row4), ref m_Row4, rows[3].ToString().TrimEnd());
			Set(nameof(Row5), ref m_Row5, rows[4].ToString().TrimEnd());
			Set(nameof(Row6), ref m_Row6, rows[5].ToString().TrimEnd());
		}

		/// <summary>
		/// Returns a string representing a single line on the display.
		/// </summary>
		/// <param name="configItems">A collection of the configuration items for the line on the display.</param>
		/// <returns>The configured string.</returns>
		private string GetRowString(IEnumerable<DisplayConfigurationItem> configItems)
		{
			// Builds one row the same way Reload does, but from whatever items it is given,
			// ignoring their Row values.
			StringBuilder row = new StringBuilder(String.Empty.PadLeft(45), 45);

			foreach (DisplayConfigurationItem configItem in configItems)
			{
				StringBuilderReplaceAt(ref row, (configItem.Column - 1) * 2, GetDisplayString(configItem));
			}

			return row.ToString().TrimEnd();
		}

		/// <summary>
		/// Returns the string for the specified configuration.
		/// </summary>
		/// <param name="config">The configuration to retrieve the string for.</param>
		/// <returns>The configured string.</returns>
		private string GetDisplayString(DisplayConfigurationItem config)
		{

			// Every case except FreeformText and the default reads CurrentMeterSessionInfo. Most
			// cases slice their text through GetSubstring, so their output is padded to
			// config.Length and never longer.
			switch (config.Field)
			{
				case DisplayConfigurationField.FreeformText:
					return GetSubstring(config.FreeFormText, config.Offset, config.Length);

				case DisplayConfigurationField.Address1:
					// The full address is treated as three 20-character segments; Address2 and
					// Address3 shift the offset by 20 and 40. For example, Offset 0 and Length 20
					// give characters 20 to 39 for Address2.
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.FullAddress, config.Offset, config.Length);

				case DisplayConfigurationField.Address2:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.FullAddress, config.Offset + 20, config.Length);

				case DisplayConfigurationField.Address3:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.FullAddress, config.Offset + 40, config.Length);

				case DisplayConfigurationField.Name1:
					// Names use the same 20-character segmenting, with Name2 starting 20
					// characters further in.
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.FullName, config.Offset, config.Length);

				case DisplayConfigurationField.Name2:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.FullName, config.Offset + 20, config.Length);

				case DisplayConfigurationField.AccountPosition:
					// Produces text such as "Mtr 2/3 Rdg 1/4": the meter's position among the
					// customer's meters, then the session's sequence among the meter's sessions.
					return GetSubstring(("Mtr " + m_CurrentModelManager.CurrentMeterSessionInfo.Meter.SequenceWithinCustomer + "/" + m_CurrentModelManager.CurrentMeterSessionInfo.Customer.CustomerMeters.Count + " Rdg " + m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.SequenceNumber + "/" + m_CurrentModelManager.CurrentMeterSessionInfo.Meter.MeterMeterSessions.Count), config.Offset, config.Length);

				case DisplayConfigurationField.ReadSequence:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.Meter.UtilitySequenceNumber.ToString(), config.Offset, config.Length);

				case DisplayConfigurationField.AccountNumber:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.Customer.AccountNumber, config.Offset, config.Length);

				case DisplayConfigurationField.AdditionalCustInfo:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.Customer.UtilityCustomData, config.Offset, config.Length);

				case DisplayConfigurationField.AdditionalMeterInfo:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.Meter.UtilityCustomData, config.Offset, config.Length);

				case DisplayConfigurationField.MeterTypeCode:
					// The lookup runs again only when the meter type differs from the cached code.
					if (cachedMeterTypeCode != m_CurrentModelManager.CurrentMeterSessionInfo.Meter.MeterType)
					{
						cachedMeterTypeCode = m_CurrentModelManager.CurrentMeterSessionInfo.Meter.MeterType;
						// An empty or null code skips the search, and a code with no matching
						// entry yields a null description through the ?. operator.
						cachedMeterTypeCodeDescription = string.IsNullOrEmpty(cachedMeterTypeCode) ? null : m_Repository.CodesCache.MeterTypeCodes.FirstOrDefault(code => code.Code == cachedMeterTypeCode)?.Description;
					}

					var totalString = "";

					// With a description, the code and description are joined by a space; without
					// one, only the code is shown, or an empty string when the code is null.
					if (!string.IsNullOrEmpty(cachedMeterTypeCodeDescription))
					{
						totalString = cachedMeterTypeCode + " " + cachedMeterTypeCodeDescription;
					}
					else
					{
						totalString = cachedMeterTypeCode;
					}

					return GetSubstring(totalString, config.Offset, config.Length);
				case DisplayConfigurationField.MeterMultConstant:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.ConstantMultiplier.ToString(), config.Offset, config.Length);

				case DisplayConfigurationField.LocationCode1:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.Meter.FirstLocationCode + " " + m_CurrentModelManager.CurrentMeterSessionInfo.Meter.FirstLocationCodeTranslation, config.Offset, config.Length);

				case DisplayConfigurationField.PreviousReading:
					return GetSubstring(FormatPreviousRead(m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession), config.Offset, config.Length);

				case DisplayConfigurationField.MeterCategory:
					// Shows a single category letter padded to Length, ignoring Offset; an
					// unlisted category gives Length spaces.
					switch (m_CurrentModelManager.CurrentMeterSessionInfo.MeterCategory)
					{
						case MeterCategoryType.Electric:
							return "E".PadRight(config.Length);

						case MeterCategoryType.Gas:
							return "G".PadRight(config.Length);
						case MeterCategoryType.Water:
							return "W".PadRight(config.Length);
						case MeterCategoryType.Irrigation:
							return "I".PadRight(config.Length);
						case MeterCategoryType.SteamOrSewer:
							return "S".PadRight(config.Length);
						case MeterCategoryType.TOU:
							return "T".PadRight(config.Length);
						case MeterCategoryType.Other:
							return "O".PadRight(config.Length);
						default:
							return String.Empty.PadLeft(config.Length);

					}

				case DisplayConfigurationField.NumConsecutiveEstimates:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.ConsecutiveEstimates.ToString(), config.Offset, config.Length);

				case DisplayConfigurationField.ReadInst1:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.Meter.FirstReadInstructionCode + " " + m_CurrentModelManager.CurrentMeterSessionInfo.Meter.FirstReadInstructionCodeTranslation, config.Offset, config.Length);

				case DisplayConfigurationField.ReadInst2:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.Meter.SecondReadInstructionCode + " " + m_CurrentModelManager.CurrentMeterSessionInfo.Meter.SecondReadInstructionCodeTranslation, config.Offset, config.Length);

				case DisplayConfigurationField.MeterMsg:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.Meter.Message, config.Offset, config.Length);

				case DisplayConfigurationField.EstimatedTime:
					// EstimatedTime is read as a number of seconds; 5400 becomes "01:30". The hh
					// specifier shows only the hours component, so whole days are dropped, and
					// 90000 seconds shows "01:00".
					TimeSpan dateTimeValue = TimeSpan.FromSeconds(Convert.ToDouble(m_CurrentModelManager.CurrentMeterSessionInfo.Meter.EstimatedTime));
					string dateTimeString = dateTimeValue.ToString("hh\\:mm");
					return GetSubstring(dateTimeString, config.Offset, config.Length);

				case DisplayConfigurationField.EndpointID:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.DisplayEndpointId, config.Offset, config.Length);

				case DisplayConfigurationField.KeyNumber:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.Meter.KeyNumber, config.Offset, config.Length);

				case DisplayConfigurationField.PoleNumber:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.Meter.PoleNumber, config.Offset, config.Length);

				case DisplayConfigurationField.SealNumber:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.Meter.SealNumber, config.Offset, config.Length);

				case DisplayConfigurationField.SealColor:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.Meter.SealColor, config.Offset, config.Length);

				case DisplayConfigurationField.Dials:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.NumberDials.ToString(), config.Offset, config.Length);

				case DisplayConfigurationField.Decimals:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.NumberDecimals.ToString(), config.Offset, config.Length);

				case DisplayConfigurationField.PreviousConsumption:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.PreviousConsumption.ToString(), config.Offset, config.Length);

				case DisplayConfigurationField.PreviousReadDate:
					// Uses a two-digit month/day/four-digit year with a 12-hour clock and an AM/PM
					// designator.
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.PreviousReadDateTime.ToString("MM/dd/yyyy hh:mm tt"), config.Offset, config.Length);

				case DisplayConfigurationField.TypeofValidationIndicator:
					return GetSubstring(((int)m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.TypeOfReadValidation).ToString(), config.Offset, config.Length);

				case DisplayConfigurationField.Hi1:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.Hi1.ToString(), config.Offset, config.Length);

				case DisplayConfigurationField.Hi2:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.Hi2.ToString(), config.Offset, config.Length);

				case DisplayConfigurationField.Lo1:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.Low1.ToString(), config.Offset, config.Length);

				case DisplayConfigurationField.Lo2:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.Low2.ToString(), config.Offset, config.Length);

				case DisplayConfigurationField.ReadTypeCode:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.ReadType, config.Offset, config.Length);

				case DisplayConfigurationField.UtilityTypeReadIndicator:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.P4UtilityTypeReadIndicator, config.Offset, config.Length);

				case DisplayConfigurationField.RateID:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.RateID, config.Offset, config.Length);

				case DisplayConfigurationField.DeviceID:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.DeviceID, config.Offset, config.Length);

				case DisplayConfigurationField.EndpointType:
					// Only the low four bits of the endpoint type are shown, so the value is 0 to
					// 15; 0x23 shows as 3.
					return GetSubstring(((byte)m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.TypeOfEndpoint & 0x0f).ToString(), config.Offset, config.Length);

				case DisplayConfigurationField.ActualReadOrder:
					return GetSubstring((m_CurrentModelManager.CurrentMeterSessionInfo.MeterSessionReadOrder).ToString(), config.Offset, config.Length);

				case DisplayConfigurationField.EndpointTypefromEndpoint:
					// Uses the same low-four-bit value as the EndpointType case.
					return GetSubstring(((byte)m_CurrentModelManager.CurrentMeterSessionInfo.MeterSession.TypeOfEndpoint & 0x0f).ToString(), config.Offset, config.Length);

				case DisplayConfigurationField.AccountLocationInfo:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.Customer.LocationInformation, config.Offset, config.Length);

				case DisplayConfigurationField.WorkOrderSequenceNumber:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.GalrivanSequenceNumber.ToString(), config.Offset, config.Length);

				case DisplayConfigurationField.LocationCode2:
					return GetSubstring(m_CurrentModelManager.CurrentMeterSessionInfo.Meter.SecondLocationCode + " " + m_CurrentModelManager.CurrentMeterSessionInfo.Meter.SecondLocationCodeTranslation, config.Offset, config.Length);

				default:
					// Unrecognised fields keep their slot blank so the row layout is unchanged.
					return string.Empty.PadLeft(config.Length);
			}
		}

		/// <summary>
		/// Returns the substring of the given string at the specified offset and length.  If either value is out of bounds, the whole string will
		/// be returned or the remainder of the string if the offset is provided.
		/// </summary>
		/// <param name="fullString">The string to retrieve the substring from.</param>
		/// <param name="offset">The offset to start at in the string.</param>
		/// <param name="length">The number of characters to include in the string.</param>
		/// <returns>The substring.</returns>
		private string GetSubstring(string fullString, int offset, int length)
		{
			// Null or empty text, or an offset past the end, gives Length spaces. An offset
			// exactly at the end reaches the else branch, takes zero characters and pads them to
			// the same result.
			if (String.IsNullOrEmpty(fullString) || offset > fullString.Length)
			{
				return String.Empty.PadLeft(length);
			}
			else
			{
				// The slice is clipped to the characters available and right-padded. For example,
				// "ABCDEFG" with offset 5 and length 4 takes "FG" and returns "FG" followed by two
				// spaces.
				return fullString.Substring(offset, (offset + length) > fullString.Length ? fullString.Length - offset : length).PadRight(length);
			}
		}

		private StringBuilder StringBuilderReplaceAt(ref StringBuilder stringBuilder, Int32 index, string replacement)
		{
			// Converts the text to characters and overwrites in place through the char-array
			// overload.
			return StringBuilderReplaceAt(ref stringBuilder, index, replacement.ToCharArray());
		}

		private StringBuilder StringBuilderReplaceAt(ref StringBuilder stringBuilder, Int32 index, char[] replacement)
		{
			int i;

			// A start index at or beyond the buffer end leaves the buffer unchanged.
			if (index >= stringBuilder.Length)
			{
				return stringBuilder;
			}

			// Copying stops at the shorter of the replacement and the remaining buffer, so the
			// buffer length never changes and any overflow is discarded.
			for (i = 0; i < Math.Min(replacement.Length, stringBuilder.Length - index); i++)
			{
				stringBuilder[index + i] = replacement[i];
			}

			return stringBuilder;
		}

		public void Dispose()
		{
			// Detaches the handler added in the constructor so model changes no longer trigger
			// Reload on this instance.
			m_CurrentModelManager.PropertyChanged -= CurrentModelManager_PropertyChanged;
		}

		/// <summary>
		/// Returns an empty string when there is no previous read; otherwise WalkByController
		/// formats the value using the session's dial and decimal counts.
		/// </summary>
		public string FormatPreviousRead(MeterSession ms)
		{
			string strPreviousRead = "";

			if ((ms.PreviousRead).HasValue)
			{
				strPreviousRead = WalkByController.FormatPreviousReadWithDialsDecimals(ms.PreviousRead.ToString(), ms.NumberDials, ms.NumberDecimals);
			}

			return strPreviousRead;
		}

	}
}
