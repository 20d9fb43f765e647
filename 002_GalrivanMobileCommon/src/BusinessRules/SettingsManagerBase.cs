using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using Galrivan.Mobile.Common.Interfaces;

namespace Galrivan.Mobile.Common.BusinessRules
{
	/// <summary>
	/// Overview
	/// DataCollector  Data Collector login uses Operator/Password.
	/// Registrar: Individual client user, uses EmailAddress/PasswordHash to login.
	/// Managed: Organization user, uses Operator/PasswordHash to login.
	/// </summary>
	public abstract class SettingsManagerBase<T>
	{
		private List<T> m_DataCollectorSettings;

		/// <summary>
		/// Exposed through DefaultSettingsName, which is the fallback settings name.
		/// </summary>
		private const String m_DefaultSettingsName = "Data Collector Operator";

		private bool m_IsInitialized = false;

		/// <summary>
		/// Configured settings for the current user
		/// </summary>
		private List<T> m_CurrentCollectorSettings;

		private T m_CurrentCollectorSetting;

		private IRepository m_Repository;

		private IAppSettings m_Settings;

		public String DefaultSettingsName
		{
			get
			{
				return m_DefaultSettingsName;
			}
		}

		protected bool IsInitialized
		{
			get
			{
				return m_IsInitialized;
			}
			set
			{
				m_IsInitialized = value;
			}
		}

		protected IRepository Repository
		{
			get
			{
				return m_Repository;
			}
			set
			{
				m_Repository = value;
			}
		}

		protected IAppSettings AppSettings
		{
			get
			{
				return m_Settings;
			}
			set
			{
				m_Settings = value;
			}
		}

		/// <summary>
		/// This throws if AppSettings has not been assigned by the derived class.
		/// </summary>
		protected string CurrentUserName
		{
			get
			{
				return AppSettings.UserName;
			}
		}

		protected List<T> DataCollectorSettings
		{
			get
			{
				return m_DataCollectorSettings;
			}
			set
			{
				m_DataCollectorSettings = value;
			}
		}

		protected List<T> CurrentCollectorSettings
		{
			get
			{
				return m_CurrentCollectorSettings;
			}
			set
			{
				m_CurrentCollectorSettings = value;
			}
		}

		protected T CurrentCollectorSetting
		{
			get
			{
				return m_CurrentCollectorSetting;
			}
			set
			{
				m_CurrentCollectorSetting = value;
			}
		}

		/// <summary>
		/// Returns Data Collector Settings that match the Device Security from MeterReadingsToolSettingName Setting.
		/// All available Users
		/// </summary>
		public List<T> DCSettingsAll
		{
			get
			{
				// The public accessors refuse to return data before initialization, so callers
				// never see unfilled lists.
				if (!IsInitialized)
				{
					throw new InvalidOperationException("Requested DataCollector settings are not initialized");
				}

				return DataCollectorSettings;
			}
		}

		/// <summary>
		/// Returns Data Collector Settings that match the Device Security from MeterReadingsToolSettingName Setting.
		/// Fetches logged in user
		/// </summary>
		public List<T> CurrentUserSettings
		{
			get
			{
				if (!IsInitialized)
				{
					throw new InvalidOperationException("Requested DataCollector settings are not initialized");
				}

				// After initialization this can still be null if the derived class never assigned
				// it.
				return CurrentCollectorSettings;
			}
		}
	}
}
