using Galrivan.Mobile.Common.Interfaces;
using SQLite;
using System;
using System.ComponentModel;
using System.Drawing;

namespace Galrivan.Mobile.Common.Data
{
	/// <summary>
	/// Class to hold the Skip Code Object
	/// </summary>
	public class SkipCode : NestedCodesWrapper, INestedCodes, ICode, INotifyPropertyChanged
	{
		private string m_Code;

		private string m_Translation;

		private int m_PromptForTroubleCode;

		private bool m_Selected;

		private Boolean m_PromptForPhoto;

		/// <summary>
		/// Text color specifically used for Menu items, to allow differentiation between items with sub-menu items and without
		/// This isn't stored in DB, it's calculated
		/// </summary>
		[Ignore()]
		public Color TextColor { get; set; }

		public string Code
		{
			get
			{
				return m_Code;
			}
			set
			{
				Set(ref m_Code, value, "Code");
			}
		}

		public string Translation
		{
			get
			{
				return m_Translation;
			}
			set
			{
				Set(ref m_Translation, value, "Translation");
				// CodeAndTranslation is derived from both fields, but only this setter raises it,
				// so changing Code alone leaves the bound combined text stale.
				RaisePropertyChanged("CodeAndTranslation");
			}
		}

		/// <summary>
		/// if Skip Code allows for troubleShoot code to be associated
		/// </summary>
		public int PromptForTroubleCode
		{
			get
			{
				return m_PromptForTroubleCode;
			}
			set
			{
				Set(ref m_PromptForTroubleCode, value, "PromptForTroubleCode");
			}
		}

		//prepended string with read code and number
		public String CodeAndTranslation
		{
			get
			{
				// For example, Code "12" and Translation "Dog" give "12 Dog". A null part becomes
				// an empty string.
				return (String.Format("{0} {1}", m_Code, m_Translation));
			}
		}

		public Boolean Checked
		{
			get
			{
				return m_Selected;
			}
			set
			{
				Set(ref m_Selected, value, "Checked");
			}
		}

		public Boolean PromptForPhoto
		{
			get
			{
				return m_PromptForPhoto;
			}
			set
			{
				Set(ref m_PromptForPhoto, value, "PromptForPhoto");
			}
		}

		public SkipCode()
		{

		}

		/// <summary>
		/// Copy constructor with a new checked state. It throws if code is null and copies every
		/// persisted field except the base entity's own fields.
		/// </summary>
		public SkipCode(SkipCode code, bool isChecked)
		{
			Code = code.Code;

			Translation = code.Translation;

			PromptForTroubleCode = code.PromptForTroubleCode;

			PromptForPhoto = code.PromptForPhoto;

			MainMenuLevelIndicator = code.MainMenuLevelIndicator;

			SubMenuLevelIndicator = code.SubMenuLevelIndicator;

			Checked = isChecked;
		}
	}
}
