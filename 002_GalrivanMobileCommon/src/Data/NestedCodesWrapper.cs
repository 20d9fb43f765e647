using System.Collections.Generic;
using System.Linq;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Interfaces;
using SQLite;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// Base for codes that form a two-level menu: a code with submenu items is a group, and its
    /// children point back to it through ParentCode.
    /// </summary>
    public abstract class NestedCodesWrapper : AzureTableEntityBase
    {
        /// <summary>
        /// Backing member for the MainMenuLevelIndicator property.
        /// </summary>
        private int m_MainMenuLevelIndicator;

        /// <summary>
        /// Backing member for the SubMenuLevelIndicator property.
        /// </summary>
        private string m_SubMenuLevelIndicator;

        /// <summary>
        /// Backing member for the ExpandCodesFlag property.
        /// </summary>
        private bool m_ExpandCodesFlag;

        /// <summary>
        /// Gets or sets the parent code.
        /// </summary>
        [Ignore]
        public INestedCodes ParentCode { get; set; }

        /// <summary>
        /// Gets or sets the main menu level indicator of the code.
        /// </summary>
        public int MainMenuLevelIndicator
        {
            get => m_MainMenuLevelIndicator;

            set => Set(ref m_MainMenuLevelIndicator, value);
        }

        /// <summary>
        /// Gets or sets the sub menu level indicator of the code.
        /// </summary>
        public string SubMenuLevelIndicator
        {
            get => m_SubMenuLevelIndicator;

            set => Set(ref m_SubMenuLevelIndicator, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the code is expanded or not.
        /// </summary>
        [Ignore]
        public bool ExpandCodesFlag
        {
            // A child reads and writes its parent's flag, so expanding any child expands the whole
            // group, and all siblings stay in one state.
            get => ParentCode?.ExpandCodesFlag ?? m_ExpandCodesFlag;

            set
            {
                // With a parent set, the local field is never written, so it keeps whatever value
                // it had before the parent was attached.
                if (ParentCode != null)
                {
                    ParentCode.ExpandCodesFlag = value;
                }
                else
                {
                    m_ExpandCodesFlag = value;
                }

                // Raised on this instance only; the parent and the other siblings that share the
                // flag get no notification from here.
                RaisePropertyChanged("ExpandCodesFlag");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the code is a main menu level code or not.
        /// </summary>
        [Ignore]
        public bool IsMainMenuLevelCode => !SubmenuItems.Any();

        /// <summary>
        /// Gets a value indicating whether the code is a main menu group or not.
        /// </summary>
        [Ignore]
        public bool IsMainMenuGroup => !IsMainMenuLevelCode && SubMenuLevelIndicator == "**";

        /// <summary>
        /// Gets or sets the sub menu items of this menu.
        /// </summary>
        [Ignore]
        public List<INestedCodes> SubmenuItems { get; set; } = new List<INestedCodes>();
    }
}
