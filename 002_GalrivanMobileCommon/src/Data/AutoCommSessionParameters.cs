/*
 * Holds one stored set of manual-download options for automatic communication sessions: two
 * switches for disabling manual download and its reload, a default work filter kept as text, and a
 * download-all flag. Every property writes through the inherited Set helper, and the base class
 * supplies the Id and UpdatedAtTicks that identify the row.
 */
using GalaSoft.MvvmLight;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using SQLite;

namespace Galrivan.Mobile.Common.Data
{
	public class AutoCommSessionParameters : AzureTableEntityBase 
	{

		#region -----Private Members-----
		private bool m_DisableManualDownload;

		private bool m_DisableManualDownloadReload;

		private string m_DefaultManualLoadWorkFilter;

		private bool m_DownloadAllWithManual;

		#endregion

		#region -----Public Members-----

		#region -----Constructors-----
		/// <summary>
		/// Leaves every flag false and the filter null; the base constructor has already assigned a
		/// fresh Id.
		/// </summary>
		public AutoCommSessionParameters()
		{
		}
		#endregion

		#region -----Properties-----
		public bool DisableManualDownload
		{
			get
			{
				return m_DisableManualDownload;
			}
			set
			{
				Set(ref m_DisableManualDownload, value);
			}
		}

		public bool DisableManualDownloadReload
		{
			get
			{
				return m_DisableManualDownloadReload;
			}
			set
			{
				Set(ref m_DisableManualDownloadReload, value);
			}
		}

		public string DefaultManualLoadWorkFilter
		{
			get
			{
				return m_DefaultManualLoadWorkFilter;
			}
			set
			{
				Set(ref m_DefaultManualLoadWorkFilter, value);
			}
		}

		public bool DownloadAllWithManual
		{
			get
			{
				return m_DownloadAllWithManual;
			}
			set
			{
				Set(ref m_DownloadAllWithManual, value);
			}
		}
		#endregion


		#endregion
	}
}
