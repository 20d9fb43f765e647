/*
 * Builds the alerts page and gives its three code lists one shared row template, in which each row
 * is a check box bound to an item's Checked and Description values.
 */
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class AlertsView : GalrivanContentPage<AlertsViewModel>, ICleanUp
	{
		public AlertsView()
		{
			// This must run before the template assignments, because it is what creates the
			// CodesRoute, CodesValidation and CodesTamper lists from XAML.
			InitializeComponent();

			// The factory method is passed in, so each list builds a new cell per item instead of
			// sharing one control.
			CodesRoute.ItemTemplate = new DataTemplate(CreateCodeCell);
			CodesValidation.ItemTemplate = new DataTemplate(CreateCodeCell);
			CodesTamper.ItemTemplate = new DataTemplate(CreateCodeCell);
		}

		private static object CreateCodeCell()
		{
			var checkBox = new GalrivanCheckBox();
			checkBox.SetValue(Element.AutomationIdProperty, "MarketTypeFilterCheckbox");
			checkBox.SetBinding(GalrivanCheckBox.CheckedProperty, new Binding("Checked"));
			// Description feeds the checked, unchecked and default text alike, so the label stays
			// the same when the box is toggled.
			checkBox.SetBinding(GalrivanCheckBox.CheckedTextProperty, new Binding("Description"));
			checkBox.SetValue(GalrivanCheckBox.DarkModeTextColorProperty, Color.White);
			checkBox.SetBinding(GalrivanCheckBox.DefaultTextProperty, new Binding("Description"));
			checkBox.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
			checkBox.SetValue(GalrivanCheckBox.IsBoldProperty, false);
			checkBox.SetValue(GalrivanCheckBox.TextColorProperty, Color.Black);
			checkBox.SetBinding(GalrivanCheckBox.UncheckedTextProperty, new Binding("Description"));
			checkBox.SetValue(View.VerticalOptionsProperty, LayoutOptions.StartAndExpand);

			return new ViewCell { View = checkBox };
		}
	}
}
