/*
 * Maps string keys to page types and drives Xamarin.Forms navigation through them: pushing and
 * popping on the current NavigationPage, swapping the detail of a MasterDetailPage, and showing
 * modal pages. Pages are built by reflection from the registered type. Initialize and
 * SetMasterDetailPage must run before navigation calls. UpdateDetail replaces the detail wrapper
 * and points m_Navigation at it, so later pushes and pops act inside the new detail. The registry
 * dictionary doubles as the lock for registration, current-key lookup and pushes.
 */
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Views;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Field.Common.CoreApplication.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication
{
    public class NavigationService : IMobileNavigationService, INavigationService
    {
        /// <summary>
        /// Key to page type registry, and also the lock object. If one type is registered under
        /// several keys, CurrentPageKey returns the first key found in enumeration order.
        /// </summary>
        internal readonly Dictionary<string, Type> m_PagesByKey = new Dictionary<string, Type>();
        /// <summary>
        /// Stack that pushes and pops act on. Initialize replaces it, including the call made from
        /// UpdateDetail.
        /// </summary>
        internal NavigationPage m_Navigation;

        #region properties
        internal MasterDetailPage MasterDetailPage { get; set; }

        /// <summary>
        /// Set to true by NavigateToMeterListAsync; nothing in this class sets it back.
        /// </summary>
        public bool ThroSearch { get; set; } = false;

        /// <summary>
        /// Gets the current page key.
        /// </summary>
        /// <value>The current page key.</value>
        public string CurrentPageKey
        {
            get
            {
                lock (m_PagesByKey)
                {
                    if (m_Navigation == null || m_Navigation.CurrentPage == null)
                    {
                        return null;
                    }

                    var currentType = m_Navigation.CurrentPage.GetType();
                    // Reverse lookup by exact runtime type, so a page whose type is not registered
                    // yields null.
                    return m_PagesByKey.ContainsValue(currentType) ? m_PagesByKey.First(p => p.Value == currentType).Key : null;
                }
            }
        }
        #endregion

        public void GoBack()
        {
            GoBack(false);
        }

        public void GoAllTheWayBack()
        {
            // The returned task is not awaited, so this returns before the pop finishes.
            m_Navigation.PopToRootAsync();
        }

        public void GoBack(bool animated)
        {
            m_Navigation.PopAsync(animated);
        }

        public void NavigateTo(string pageKey)
        {
            NavigateTo(pageKey, null);
        }

        public void NavigateTo(string pageKey, object parameter)
        {
            NavigateTo(pageKey, parameter, true);
        }

        public void NavigateTo(string pageKey, object parameter, bool animate)
        {
            lock (m_PagesByKey)
            {
                var page = GetPageByPageKey(pageKey, parameter);

                // The push is not awaited; the lock covers only page construction and the start of
                // the push.
                m_Navigation.PushAsync(page, animate);
            }
        }

        public async Task PopToRootAsync()
        {
            await PopToRootAsync(false);
        }

        public async Task PopToRootAsync(bool animated = false)
        {
            await m_Navigation.PopToRootAsync(animated);
        }

        public async Task NavigateToMeterListAsync(bool animated = false)
        {
            ThroSearch = true;
            await m_Navigation.PopToRootAsync(animated);
            // When the root reached is a RouteDetailView, the meter list menu command runs through
            // UpdateDetail unless the Detail equality check with MeterList holds.
            if (m_Navigation.CurrentPage.GetType() == typeof(RouteDetailView)
                && !MasterDetailPage.Detail.Equals(UpdateDetailViews.MeterList))
            {
                UpdateDetail(UpdateDetailViews.MeterList);
            }
            // Task.Delay(0) returns an already completed task, so it adds no wait.
            await Task.Delay(0);
        }

        public Page GetPageByPageKey(string pageKey, object parameter)
        {
            if (m_PagesByKey.ContainsKey(pageKey))
            {
                var type = m_PagesByKey[pageKey];
                ConstructorInfo constructor;
                object[] parameters;

                // Looks among all declared constructors, non-public ones included, for one that
                // takes no arguments.
                if (parameter == null)
                {
                    constructor = type.GetTypeInfo()
                        .DeclaredConstructors
                        .FirstOrDefault(c => !c.GetParameters().Any());

                    parameters = new object[]
                    {
                    };
                }
                else
                {
                    constructor = type.GetTypeInfo()
                        .DeclaredConstructors
                        .FirstOrDefault(
                            c =>
                            {
                                var p = c.GetParameters();
                                // Needs an exact type match. A string argument matches a
                                // constructor taking string but not one taking object.
                                return p.Count() == 1
                                       && p[0].ParameterType == parameter.GetType();
                            });

                    parameters = new[]
                    {
                    parameter
                };
                }

                if (constructor == null)
                {
                    throw new InvalidOperationException(
                        "No suitable constructor found for page " + pageKey);
                }

                // If the registered type is not a Page, the as cast makes this return null.
                var target = constructor.Invoke(parameters) as Page;

                return target;
            }
            else
            {
                throw new ArgumentException(
                        $"No such page: {pageKey}. Did you forget to call NavigationService.Configure?",
                        nameof(pageKey));
            }
        }

        public void Configure(string pageKey, Type pageType)
        {
            lock (m_PagesByKey)
            {
                // Registering a key again replaces its type.
                if (m_PagesByKey.ContainsKey(pageKey))
                {
                    m_PagesByKey[pageKey] = pageType;
                }
                else
                {
                    m_PagesByKey.Add(pageKey, pageType);
                }
            }
        }

        public void Initialize(NavigationPage navigation)
        {
            m_Navigation = navigation;
        }

        public void SetMasterDetailPage(MasterDetailPage masterDetailPage)
        {
            MasterDetailPage = masterDetailPage;
        }

        public void GoBackTo(string pageKey)
        {
            // The stack ends with the current page, so Count-2 is the page just below it. For a
            // stack [A, B, C] (Count 3), last is B at index 1 and penultimate is A at index 0.
            int pageNumToPop = 2; //pageStacks contain themself
            int pageNumToPopDeux = 3; //Case Details has two previous Pages
            Page last = null;
            Page penultimate = null;
            // An unregistered key throws KeyNotFoundException here, before any navigation.
            var type = m_PagesByKey[pageKey];

            if (m_Navigation.Navigation.NavigationStack.Count >= pageNumToPop)
            {
                last = m_Navigation.Navigation.NavigationStack[m_Navigation.Navigation.NavigationStack.Count - pageNumToPop];
            }

            if (m_Navigation.Navigation.NavigationStack.Count >= pageNumToPopDeux)
            {
                penultimate = m_Navigation.Navigation.NavigationStack[m_Navigation.Navigation.NavigationStack.Count - pageNumToPopDeux];
            }

            // Pages and type are compared by their ToString text, which for a page without its own
            // override is its full type name.
            if (last != null && last.ToString() == type.ToString())
            {
                GoBack();
            }
            else if (penultimate != null && penultimate.ToString() == type.ToString())
            {
                // Two unawaited, unanimated pops return to the page two below the current one.
                GoBack();
                GoBack();
            }
            else
            {
                // The target is not among the two pages below, so a fresh page replaces the detail
                // instead.
                UpdateDetail(pageKey);
            }
        }

        public void UpdateDetail(string pageKey, object parameter = null)
        {
            if (MasterDetailPage == null)
            {
                throw new InvalidOperationException(
                   "MasterDetailPage not initialized");
            }

            var page = GetPageByPageKey(pageKey, parameter);

            // Detail is cast to NavigationPage. A new page is installed only when its type differs
            // from the type of the page the current detail shows.
            if (MasterDetailPage.Detail == null
                || page.GetType() != ((NavigationPage)MasterDetailPage.Detail).CurrentPage.GetType())
            {
                var navigationWrapper = new NavigationPage(page)
                {
                    BarBackgroundColor = Color.FromHex("#03415F"),
                    BarTextColor = Color.FromHex("#ffffff"),
                };

                var currentPage = MasterDetailPage.Detail;
                MasterDetailPage.Detail = navigationWrapper;
                // Later pushes and pops now happen inside the new detail stack.
                Initialize(navigationWrapper);
                // CleanUp runs only when the replaced Detail object itself implements ICleanUp.
                if (currentPage is ICleanUp cleanupPage)
                {
                    cleanupPage.CleanUp();
                    currentPage = null;
                }

                // Closes the master menu after the detail changes.
                MasterDetailPage.IsPresented = false;
            }
            else
            {
                //First we need to clean up currently stale views.  At a minimum we want to remove the IEventAggregator registrations in the event we 
                //want to open it again:
                if (page is ICleanUp cleanupPage)
                {
                    // The page just built duplicates the one already shown, so it is cleaned up
                    // and dropped.
                    cleanupPage.CleanUp();
                }

                page = null;
                // The page asked for is already shown: the menu that asked for it closes.
                Messenger.Default.Send(new MainMenuNavigationCanceledEvent());
            }
        }

        public void UpdateDetail(UpdateDetailViews requestedView)
        {
            if (MasterDetailPage == null)
            {
                throw new InvalidOperationException(
                   "MasterDetailPage not initialized");
            }

            // Nothing happens when the binding context is not a MainViewModel or the value matches
            // none of the three cases.
            if (MasterDetailPage.BindingContext is MainViewModel mainViewModel)
            {
                switch (requestedView)
                {
                    case UpdateDetailViews.Routes:
                        ((MainViewModel)MasterDetailPage.BindingContext).RoutesMenuItem.Command.Execute(null);
                        break;
                    case UpdateDetailViews.MeterList:
                        ((MainViewModel)MasterDetailPage.BindingContext).MeterListMenuItem.Command.Execute(null);
                        break;
                    case UpdateDetailViews.RouteMap:
                        ((MainViewModel)MasterDetailPage.BindingContext).MapMenuItem.Command.Execute(null);
                        break;
                }
            }
        }

        public async Task PushModalAsync(string pageKey, object parameter = null, bool animated = false)
        {
            var navigationWrapper = new NavigationPage(GetPageByPageKey(pageKey, parameter))
            {
                BarBackgroundColor = Color.FromHex("#03415F"),
                BarTextColor = Color.FromHex("#ffffff"),
            };

            // Pushed through the current page's Navigation. m_Navigation is not changed, so
            // NavigateTo and GoBack keep acting on the underlying stack.
            await m_Navigation.CurrentPage.Navigation.PushModalAsync(navigationWrapper, animated);
        }

        public async Task PopModalAsync(bool animated = false)
        {
            await m_Navigation.CurrentPage.Navigation.PopModalAsync(animated);
        }

    }
}
