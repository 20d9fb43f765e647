/*
 * Code-behind for a page of incoming meter reads that turns user actions into calls on its
 * IncomingReadsViewModel: search text changes, the select-all checkbox, a go-to-top button and
 * taps on rows. Route filter rows are built in code by CreateCodeCell, reached through
 * RouteFilterItemTemplate.LoadDataTemplate, each binding a GalrivanCheckBox to an item's
 * Description and Checked values.
 */
using Galrivan.Mobile.Common.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Galrivan.Mobile.Field.Common.CoreApplication.Extensions;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using System.ComponentModel;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Common.Enumerations;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncomingReadsView : TelemetryContentPage<IncomingReadsViewModel>
    {
        private Image FilterExpandImage;
        private Grid FilterLayout;
        private Image ArrowImage;
        private GalrivanCheckBox SelectAllCheckBox;
        private CheckboxListView Codes;
        private Entry filterBar;
        private SearchBar SearchCriteria;
        private Image SearchExpandImage;
        private Grid SearchLayout;
        private Entry searchBar;
        private CollectionView EndpointList;

        public IncomingReadsView() : base()
        {
            InitializeComponent();
        }

        private ViewCell CreateCodeCell()
        {
            object converter;
            // The converter is looked up in the page's resources first, then application-wide; if
            // neither has it, the AutomationId binding gets no converter and uses Description as
            // it is.
            if (!Resources.TryGetValue("ObjectToElementIdentifierConverter", out converter) && Application.Current != null)
            {
                Application.Current.Resources.TryGetValue("ObjectToElementIdentifierConverter", out converter);
            }

            var checkBox = new GalrivanCheckBox();
            checkBox.SetBinding(Element.AutomationIdProperty, new Binding("Description", converter: converter as IValueConverter, converterParameter: "FilterRouteList"));
            checkBox.SetBinding(GalrivanCheckBox.CheckedProperty, new Binding("Checked"));
            checkBox.SetBinding(GalrivanCheckBox.CheckedTextProperty, new Binding("Description"));
            // Colors, boldness and layout are fixed values, while all three text states show the
            // same Description.
            checkBox.SetValue(GalrivanCheckBox.DarkModeTextColorProperty, Color.White);
            checkBox.SetBinding(GalrivanCheckBox.DefaultTextProperty, new Binding("Description"));
            checkBox.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            checkBox.SetValue(GalrivanCheckBox.IsBoldProperty, false);
            checkBox.SetValue(GalrivanCheckBox.TextColorProperty, Color.Black);
            checkBox.SetBinding(GalrivanCheckBox.UncheckedTextProperty, new Binding("Description"));
            checkBox.SetValue(View.VerticalOptionsProperty, LayoutOptions.StartAndExpand);

            return new ViewCell { View = checkBox };
        }

        void GoToTop_Clicked(object sender, System.EventArgs e)
        {
            // Scrolling is skipped when the collection is empty, since index 0 would not exist.
            if (ViewModel.EndpointCollection.Count > 0)
            {
                EndpointList.ScrollTo(0);
            }
        }

        void Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            // No text is passed, so the view model reads the search criteria itself on every
            // keystroke.
            ViewModel.ApplySearch();
        }

        void SelectCheckbox_PropertyChanged(object sender, System.EventArgs e)
        {
            // The cast expects CheckChangedArgs; any other EventArgs would throw
            // InvalidCastException.
            ViewModel.PerformSelectAllSelection(((GalrivanCheckBox.CheckChangedArgs)e).IsChecked);
        }

        /// <summary>
        /// A tapped read opens its meter.
        /// </summary>
        void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // The tapped element's BindingContext must be a MeterSessionInfoProxy, or the cast
            // throws.
            ViewModel.OnRowSelected((Data.MeterSessionInfoProxy)((BindableObject)sender).BindingContext);
        }

        /// <summary>
        /// The route filter list's rows (CreateCodeCell).
        /// </summary>
        private sealed class RouteFilterItemTemplate
        {
            internal object[] parentValues;
            /// <summary>
            /// Must be set before LoadDataTemplate is called, since it supplies the cells.
            /// </summary>
            internal IncomingReadsView root;

            internal object LoadDataTemplate()
            {
                // Each call builds a fresh cell with its own bindings.
                return root.CreateCodeCell();
            }
        }
    }
}
