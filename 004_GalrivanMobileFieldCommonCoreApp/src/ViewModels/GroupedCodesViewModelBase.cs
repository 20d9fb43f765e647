/*
 * Turns a flat, ordered list of codes into a two-level menu for a view model. A code whose
 * SubMenuLevelIndicator is "**" heads a group. It takes in the codes directly after it that share
 * its MainMenuLevelIndicator and have a non-empty SubMenuLevelIndicator. Those children go into
 * its SubmenuItems, get it as ParentCode, and are left out of the top level. GroupedCodes rebuilds
 * this on every read, and uses m_Filter as a code prefix when it holds text. While the page is
 * shown, cancel-read messages are passed to the radio helper.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    public abstract class GroupedCodesViewModelBase<T> : ViewModelBase<T> where T : EntityBase
    {
        public GroupedCodesViewModelBase(IMobileNavigationService navigationService, ITelemetryManager telemetryManager,
                                         IDialogs dialogs, T model, IRadioHelper radioHelper)
            : base(navigationService, telemetryManager, dialogs, model)
        {
            m_RadioHelper = radioHelper;
        }

        /// <summary>
        /// Example: A(**, main 1), B(main 1, "1"), C(main 1, "2"), D(main 2, "") yields [A, D],
        /// with A holding B and C.
        /// </summary>
        private List<INestedCodes> GroupCodes(List<INestedCodes> codes)
        {
            List<INestedCodes> groupedCodes = new List<INestedCodes>();
            int count = codes.Count;
            for (int i = 0; i < count; i++)
            {
                groupedCodes.Add(codes[i]);

                if (codes[i].SubMenuLevelIndicator == "**")
                {
                    int mainMenuLevelIndicator = codes[i].MainMenuLevelIndicator;
                    int index = i + 1;
                    // Header objects are reused across reads, so clearing first keeps repeated
                    // calls from appending the same children again.
                    Codes[i].SubmenuItems?.Clear();
                    if (index < count)
                    {
                        // The run stops at the first code of another main level or with an empty
                        // sub-level indicator; the break at count keeps index from running past
                        // the end of the list.
                        while (codes[index].MainMenuLevelIndicator == mainMenuLevelIndicator &&
                               codes[index].SubMenuLevelIndicator != string.Empty)
                        {
                            codes[i].SubmenuItems.Add(codes[index]);
                            codes[index].ParentCode = codes[i];
                            index++;
                            if (index == count)
                                break;
                        }
                    }

                    // Moves i to the last child taken, so the loop's increment resumes at the
                    // first code after the group; with no children, i is unchanged.
                    i = index = index - 1;
                }
            }

            return groupedCodes;
        }

        #region Properties

        /// <summary>
        ///     List of grouped Codes (with "**" flag)
        /// </summary>
        public List<INestedCodes> Codes { get; set; } = new List<INestedCodes>();

        /// <summary>
        ///     TransformedList of grouped codes (where "**" flag serve as a parent for a nested codes)
        /// </summary>
        public List<INestedCodes> GroupedCodes
        {
            get
            {
                // An empty or whitespace-only filter shows every group in full.
                if (string.IsNullOrWhiteSpace(m_Filter))
                    return GroupCodes(Codes);

                List<INestedCodes> transformedList = new List<INestedCodes>();

                int count = Codes.Count;
                for (int i = 0; i < count; i++)
                {
                    // This is a prefix match using the default culture-sensitive StartsWith; a
                    // header is never matched by its own Code.
                    if (Codes[i].Code.StartsWith(m_Filter) && Codes[i].SubMenuLevelIndicator != "**")
                    {
                        transformedList.Add(Codes[i]);
                    }

                    if (Codes[i].SubMenuLevelIndicator == "**")
                    {
                        int mainMenuLevelIndicator = Codes[i].MainMenuLevelIndicator;
                        bool hasAnyCodes = false;
                        int index = i + 1;
                        Codes[i].SubmenuItems?.Clear();
                        if (index < count)
                        {
                            while (Codes[index].MainMenuLevelIndicator == mainMenuLevelIndicator &&
                                   Codes[index].SubMenuLevelIndicator != string.Empty)
                            {
                                if (Codes[index].Code.StartsWith(m_Filter))
                                {
                                    hasAnyCodes = true;
                                    Codes[i].SubmenuItems.Add(Codes[index]);
                                    Codes[index].ParentCode = Codes[i];
                                }

                                index++;
                                if (index == count)
                                    break;
                            }
                        }

                        // A header appears only when at least one child matched, and it is marked
                        // expanded so the matches are shown; a header with no matching child is
                        // dropped along with its children.
                        if (hasAnyCodes)
                        {
                            Codes[i].ExpandCodesFlag = true;
                            transformedList.Add(Codes[i]);
                        }

                        i = index = index - 1;
                    }
                }

                return transformedList;
            }
        }

        #endregion

        
        public override Task OnAppearing()
        {
            // The handler is registered only while the page is visible; OnDisappearing removes it
            // so a hidden page no longer forwards these messages.
            MessengerInstance.Register<CancelReadAnyEvent>(this, async (action) =>
            {
                await m_RadioHelper.FinishCancelRadioAsync(action);
            });

            return base.OnAppearing();
        }

        public async override Task OnDisappearing()
        {
            MessengerInstance.Unregister<CancelReadAnyEvent>(this);
            await base.OnDisappearing();
        }

        /// <summary>
        /// Read on every GroupedCodes access; empty or whitespace means no filtering.
        /// </summary>
        protected string m_Filter = string.Empty;
        private IRadioHelper m_RadioHelper;
    }
}
