using System.Collections.Generic;
using System.ComponentModel;

namespace Galrivan.Mobile.Common.Interfaces
{
    /// <summary>
    /// Nested code interface.
    /// </summary>
    public interface INestedCodes : ICode, INotifyPropertyChanged
    {
        #region Properties
        /// <summary>
        /// The indicator for displaying the main level category in the main menu. The Main Menu will display the code and translation in the following sequence:<br />
        /// [MainMenuLevelIndicator]-[Code]-[Translation] <br />
        /// e.g. 1A-02-Lock Ring<br />
        /// [1A] is the MainMenuLevelIndicator. [02] is the Main Code. [Lock Ring] is the translation of the Main Code. Note: The [-] is just a spacer of one space.
        /// </summary>
        int MainMenuLevelIndicator { get; set; }

        /// <summary>
        /// The indicator for the sub menu level. If this value is empty, it means the next level is [Code] and there are no sublevels beneath the main menu level.<br />
        /// The submenu level will display in the following sequence: <br />
        /// For main menu level with no sublevel: [Code] - [Translation] e.g [04:-Disengage]<br />
        /// For main menu with a sublevel (The first sublevel must have B for the level indication): [Sublevel indicator][Code] - [Translation] e.g [B04:-Disengage]<br />
        /// The exception for the main menu level which can have 3 levels is that the last level will be a "Group" of codes indicated by an empty string. The [Submenu]<br />
        /// will be displayed with the previous sublevel indicator concatenated with "Z" to signify the Group. e.g [BZ04:-Disengage]
        /// </summary>
        string SubMenuLevelIndicator { get; set; }

        /// <summary>
        /// The Main Menu will use this flag to expand the main menu and load the sub menu collection to a level where this boolean is false. This will allow the main menu to display in a nested
        /// treeview structure.
        /// </summary>
        bool ExpandCodesFlag { get; set; }

        /// <summary>
        /// Returns true if the code is a Level 1 code. i.e. does not have anything to expand upon.
        /// </summary>
        bool IsMainMenuLevelCode { get; }

        /// <summary>
        /// Returns true if the code is a group code.
        /// </summary>
        bool IsMainMenuGroup { get; }

        /// <summary>
        /// If the code can have a submenu, this collection will be populated with those child codes.
        /// </summary>
        List<INestedCodes> SubmenuItems { get; set; }

        /// <summary>
        /// Parent code that the submenu lives beneath.
        /// </summary>
        INestedCodes ParentCode { get; set; }
        #endregion Properties
    }
}
