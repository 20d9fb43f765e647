// The host's screen: prints what the top activity shows (a Xamarin.Forms page with its toolbar, menu, views,
// list rows, popups, alerts and toasts, or a native view tree) and finds what `tap` and `type` name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Android.App;
using AndroidStandIn;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;
using AWidget = Android.Widget;

namespace PhoneHost
{
    public class Screen
    {
        class Target
        {
            public string[] Names;
            public Action<string> Act;
        }

        readonly List<string> m_Lines = new List<string>();
        readonly List<Target> m_Taps = new List<Target>();
        readonly List<Target> m_Entries = new List<Target>();
        readonly Dictionary<string, int> m_Files = new Dictionary<string, int>();
        readonly List<Map> m_Maps = new List<Map>();
        int m_Indent;
        List<string> m_Row;

        public void Print()
        {
            Walk();
            foreach (var line in m_Lines) Console.WriteLine(line);
            Console.WriteLine();
        }

        /// <summary>Taps the button, toolbar item, menu or list row, switch, tab, map pin or dialog button named
        /// text; "map latitude,longitude" taps the map at that position.</summary>
        public string Tap(string text)
        {
            Walk();
            var at = text.StartsWith("map ", StringComparison.OrdinalIgnoreCase) ? text.Substring(4).Split(',') : null;
            if (at != null && at.Length == 2 && double.TryParse(at[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double latitude)
                && double.TryParse(at[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double longitude))
            {
                if (m_Maps.Count == 0) return "no map on the screen";
                // The renderer reports a tap to the app's map as its tap command; a plain map does nothing with it.
                (m_Maps[0] as GalrivanMap)?.OnMapTapped(new Position(latitude, longitude));
                return null;
            }
            var target = Find(m_Taps, text);
            if (target == null) return "nothing to tap named '" + text + "'";
            target.Act(null);
            return null;
        }

        /// <summary>"entry text": types into the entry named by its placeholder, automation id or x:Name.</summary>
        public string Type(string args)
        {
            Walk();
            string name, text;
            if (args.StartsWith("\""))
            {
                int close = args.IndexOf('"', 1);
                if (close < 0) return "type \"<entry>\" <text>";
                name = args.Substring(1, close - 1);
                text = args.Substring(close + 1).TrimStart();
            }
            else
            {
                var best = m_Entries.SelectMany(t => t.Names).Where(n => !string.IsNullOrEmpty(n) &&
                    args.StartsWith(n + " ", StringComparison.OrdinalIgnoreCase)).OrderByDescending(n => n.Length).FirstOrDefault();
                if (best == null)
                {
                    int space = args.IndexOf(' ');
                    best = space < 0 ? args : args.Substring(0, space);
                }
                name = best;
                text = args.Length > name.Length ? args.Substring(name.Length + 1) : "";
            }
            var target = Find(m_Entries, name);
            if (target == null) return "no entry named '" + name + "'";
            target.Act(text);
            return null;
        }

        /// <summary>Back closes the top Rg popup page first (if the app uses them), else goes to the activity.</summary>
        public void Back()
        {
            var navigation = RgPopupNavigation();
            if (FormsAppCompatActivity.Dialogs.Count == 0 && RgPopupStack().Any())
            {
                var pop = navigation.GetType().GetMethods().FirstOrDefault(m => m.Name == "PopAsync");
                pop?.Invoke(navigation, pop.GetParameters().Select(p => p.HasDefaultValue ? p.DefaultValue : null).ToArray());
                return;
            }
            Phone.CurrentActivity?.OnBackPressed();
        }

        /// <summary>Rg.Plugins.Popup's PopupNavigation.Instance, when the app has loaded it.</summary>
        static object RgPopupNavigation()
        {
            var type = AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name == "Rg.Plugins.Popup")
                .Select(a => a.GetType("Rg.Plugins.Popup.Services.PopupNavigation")).FirstOrDefault(t => t != null);
            return type?.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
        }

        static IEnumerable<Page> RgPopupStack()
        {
            var navigation = RgPopupNavigation();
            var stack = navigation?.GetType().GetProperty("PopupStack")?.GetValue(navigation) as IEnumerable;
            return stack == null ? Enumerable.Empty<Page>() : stack.OfType<Page>().ToList();
        }

        static Target Find(List<Target> targets, string name)
        {
            name = name.Trim();
            return targets.FirstOrDefault(t => t.Names.Any(n => string.Equals(n?.Trim(), name, StringComparison.OrdinalIgnoreCase)))
                ?? targets.FirstOrDefault(t => t.Names.Any(n => n != null && n.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0));
        }

        void Line(string text)
        {
            if (m_Row != null) { m_Row.Add(text); return; }
            m_Lines.Add(new string(' ', 2 * m_Indent) + text);
        }

        void AddTap(Action act, params string[] names) => m_Taps.Add(new Target { Names = names.Where(n => !string.IsNullOrWhiteSpace(n)).ToArray(), Act = _ => act() });
        void AddEntry(Action<string> act, params string[] names) => m_Entries.Add(new Target { Names = names.Where(n => !string.IsNullOrWhiteSpace(n)).ToArray(), Act = act });

        void Walk()
        {
            m_Lines.Clear(); m_Taps.Clear(); m_Entries.Clear(); m_Files.Clear(); m_Maps.Clear(); m_Indent = 0; m_Row = null;
            var activity = Phone.CurrentActivity;
            if (activity == null) { Line("(the app has ended)"); return; }
            string label = activity.GetType().GetCustomAttribute<ActivityAttribute>()?.Label ?? Phone.Label;
            if (label != null && label.StartsWith("@string/")) label = Phone.GetString(label.Substring(8));
            Line("[" + (label ?? Phone.PackageName) + "] " + activity.GetType().Name);
            if (activity is FormsAppCompatActivity forms && forms.Application != null) WalkForms(forms.Application);
            else if (activity.ContentView != null) WalkNative(activity.ContentView);
            foreach (var toast in AWidget.Toast.Showing) Line("toast: " + toast.Text.Replace("\n", " / "));
        }

        // ---- native views ----

        void WalkNative(AView view)
        {
            if (view.Visibility != Android.Views.ViewStates.Visible) return;
            switch (view)
            {
                case AWidget.EditText edit:
                    Line("entry: " + edit.Text);
                    // Every native text field is named only "entry", and Find returns the first
                    // match, so with several fields on screen only the first can be typed into,
                    // unlike a device, where each field is touched on its own.
                    AddEntry(t => edit.Text = t, "entry");
                    return;
                // A native button is printed but gets no tap target, so `tap` cannot press it,
                // unlike a touch on an Android screen, which raises the button's click.
                case AWidget.Button button:
                    Line("button: [" + button.Text + "]");
                    return;
                case AWidget.TextView text:
                    foreach (var l in (text.Text ?? "").Split('\n')) Line("label: " + l);
                    return;
            }
            foreach (var child in view.ChildViews) WalkNative(child);
        }

        // ---- Xamarin.Forms ----

        void WalkForms(Xamarin.Forms.Application app)
        {
            var main = app.MainPage;
            if (main == null) { Line("(no page)"); return; }
            var modals = main.Navigation.ModalStack;
            var dialogs = FormsAppCompatActivity.Dialogs;
            WalkPage(main, new List<ToolbarItem>());
            foreach (var modal in modals)
            {
                m_Taps.Clear(); m_Entries.Clear(); m_Maps.Clear();
                Line("popup:");
                m_Indent++;
                WalkPage(modal, new List<ToolbarItem>());
                m_Indent--;
            }
            foreach (var popup in RgPopupStack())
            {
                m_Taps.Clear(); m_Entries.Clear(); m_Maps.Clear();
                Line("popup:");
                m_Indent++;
                WalkPage(popup, new List<ToolbarItem>());
                m_Indent--;
            }
            if (dialogs.Count > 0)
            {
                m_Taps.Clear(); m_Entries.Clear(); m_Maps.Clear();
                foreach (var d in dialogs) WalkDialog(d);
            }
        }

        void WalkDialog(PendingDialog d)
        {
            Line((d.IsPrompt ? "prompt: " : d.Message == null ? "action sheet: " : "alert: ") + d.Title);
            m_Indent++;
            if (!string.IsNullOrEmpty(d.Message)) foreach (var l in d.Message.Split('\n')) Line(l);
            if (d.IsPrompt)
            {
                Line("entry '" + d.Placeholder + "': " + d.Text);
                AddEntry(t => d.Text = t, d.Placeholder, "prompt", d.Title);
            }
            Line(string.Join(" ", d.Buttons.Select(b => "[" + b + "]")));
            foreach (var b in d.Buttons) AddTap(() => d.Answer(b), b);
            m_Indent--;
        }

        void WalkPage(Page page, List<ToolbarItem> toolbar)
        {
            switch (page)
            {
                case NavigationPage nav:
                    WalkPage(nav.CurrentPage, toolbar.Concat(nav.ToolbarItems).ToList());
                    return;
#pragma warning disable CS0618
                case MasterDetailPage md:
                    // The slide-out menu's button: `tap menu` opens or closes it.
                    AddTap(() => md.IsPresented = !md.IsPresented, "menu");
                    Menu(md.Master);
                    WalkPage(md.Detail, toolbar.Concat(md.ToolbarItems).ToList());
                    return;
#pragma warning restore CS0618
                case FlyoutPage fp:
                    Menu(fp.Flyout);
                    WalkPage(fp.Detail, toolbar.Concat(fp.ToolbarItems).ToList());
                    return;
                case TabbedPage tabs:
                    Line("tabs: " + string.Join(" ", tabs.Children.Select(c => c == tabs.CurrentPage ? "<" + c.Title + ">" : "[" + c.Title + "]")));
                    foreach (var child in tabs.Children) { var c = child; AddTap(() => tabs.CurrentPage = c, c.Title); }
                    WalkPage(tabs.CurrentPage, toolbar.Concat(tabs.ToolbarItems).ToList());
                    return;
            }
            if (!string.IsNullOrEmpty(page.Title)) Line("title: " + page.Title);
            var items = toolbar.Concat(page.ToolbarItems).Where(t => !string.IsNullOrEmpty(t.Text) || !string.IsNullOrEmpty(t.AutomationId)).ToList();
            if (items.Count > 0)
            {
                Line("toolbar: " + string.Join(" ", items.Select(t => "[" + (t.Text ?? t.AutomationId) + "]" + (t.IsEnabled ? "" : "(off)"))));
                foreach (var t in items) { var item = t; AddTap(() => ((IMenuItemController)item).Activate(), item.Text, item.AutomationId, item.StyleId); }
            }
            if (page.IsBusy) Line("(busy)");
            if (page is ContentPage content) WalkElement(content.Content);
            else foreach (var child in ((IElementController)page).LogicalChildren) WalkElement(child);
        }

        void Menu(Page master)
        {
            if (master == null) return;
            Line("menu:");
            m_Indent++;
            if (master is ContentPage c) WalkElement(c.Content); else WalkPage(master, new List<ToolbarItem>());
            m_Indent--;
        }

        static string LabelText(Label label)
        {
            if (label.FormattedText != null) return string.Concat(label.FormattedText.Spans.Select(s => s.Text));
            return label.Text;
        }

        /// <summary>The nearest tap gesture on the element or a parent, up to the list row.</summary>
        static Action GestureOf(Element e)
        {
            for (; e != null && !(e is Page) && !(e is Cell); e = e.Parent)
                if (e is View v)
                {
                    var tap = v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                    if (tap != null) return () => tap.SendTapped(v);
                }
            return null;
        }

        void WalkElement(Element element)
        {
            if (element == null) return;
            if (element is VisualElement ve && !ve.IsVisible) return;
            switch (element)
            {
                case Label label:
                {
                    string text = LabelText(label);
                    if (string.IsNullOrEmpty(text)) return;
                    Line(m_Row != null ? text : "label: " + text.Replace("\n", " / "));
                    var gesture = GestureOf(label);
                    if (gesture != null) AddTap(gesture, text, label.AutomationId, label.StyleId);
                    return;
                }
                case Entry entry:
                    Line((entry.IsEnabled && !entry.IsReadOnly ? "" : "(read-only) ") + "entry '" + entry.Placeholder + "'" + Id(entry) + ": " + (entry.IsPassword ? new string('*', (entry.Text ?? "").Length) : entry.Text));
                    if (entry.IsEnabled && !entry.IsReadOnly) AddEntry(t => entry.Text = t, entry.Placeholder, entry.AutomationId, entry.StyleId, PreviousLabel());
                    // A tap on an entry raises its Completed event, which on a device comes from
                    // the keyboard's return key and not from touching the field.
                    AddTap(() => entry.SendCompleted(), entry.Placeholder, entry.AutomationId, entry.StyleId);
                    return;
                case Editor editor:
                    Line("editor '" + editor.Placeholder + "'" + Id(editor) + ": " + editor.Text);
                    if (editor.IsEnabled && !editor.IsReadOnly) AddEntry(t => editor.Text = t, editor.Placeholder, editor.AutomationId, editor.StyleId, PreviousLabel());
                    return;
                case SearchBar search:
                    Line("search '" + search.Placeholder + "'" + Id(search) + ": " + search.Text);
                    AddEntry(t => search.Text = t, search.Placeholder, search.AutomationId, search.StyleId, "search");
                    AddTap(() => search.OnSearchButtonPressed(), search.Placeholder, search.AutomationId, search.StyleId, "search");
                    return;
                case Button button:
                    Line("button: [" + (button.Text ?? button.AutomationId ?? button.StyleId) + "]" + (button.IsEnabled ? "" : "(off)"));
                    if (button.IsEnabled) AddTap(() => button.SendClicked(), button.Text, button.AutomationId, button.StyleId);
                    return;
                case Image picture:
                {
                    // A picture made from data (a stream, e.g. a photo) or a tappable image; not
                    // the icons of list rows. A tappable icon with no id is named by its file.
                    var gesture = GestureOf(picture);
                    if (picture.Source == null || m_Row != null || (gesture == null && !(picture.Source is StreamImageSource))) return;
                    string file = gesture != null && string.IsNullOrEmpty(Id(picture)) ? (picture.Source as FileImageSource)?.File : null;
                    // A second icon of the same file is named file#2, and so on.
                    if (file != null && (m_Files[file] = m_Files.TryGetValue(file, out int seen) ? seen + 1 : 1) > 1) file += "#" + m_Files[file];
                    Line("image" + Id(picture) + (file == null ? "" : " (" + file + ")"));
                    if (gesture != null) AddTap(gesture, picture.AutomationId, picture.StyleId, file);
                    return;
                }
                case ImageButton image:
                {
                    // An image button with no id is named by its picture's file, as tappable images are.
                    string name = image.AutomationId ?? image.StyleId ?? (image.Source as FileImageSource)?.File ?? "image";
                    Line("button: [" + name + "]");
                    if (image.IsEnabled) AddTap(() => image.SendClicked(), name);
                    return;
                }
                case Switch sw:
                    Line("switch" + Id(sw) + ": " + (sw.IsToggled ? "on" : "off"));
                    if (sw.IsEnabled) AddTap(() => sw.IsToggled = !sw.IsToggled, sw.AutomationId, sw.StyleId, PreviousLabel());
                    return;
                case GalrivanCheckBox galrivanBox:
                {
                    // The app's own check box: its caption is the checked or unchecked text.
                    string caption = galrivanBox.Checked ? galrivanBox.CheckedText : galrivanBox.UncheckedText;
                    Line((m_Row != null ? "" : "check ") + (galrivanBox.Checked ? "[x] " : "[ ] ") + caption);
                    if (galrivanBox.IsEnabled) AddTap(() => galrivanBox.Checked = !galrivanBox.Checked, caption, galrivanBox.AutomationId, galrivanBox.StyleId);
                    return;
                }
                case CheckBox box:
                    Line("check box" + Id(box) + ": " + (box.IsChecked ? "[x]" : "[ ]"));
                    if (box.IsEnabled) AddTap(() => box.IsChecked = !box.IsChecked, box.AutomationId, box.StyleId, PreviousLabel());
                    return;
                case Picker picker:
                    // A tap on a picker opens its choices; the screen shows them after the choice made.
                    Line("picker '" + picker.Title + "'" + Id(picker) + ": " + (picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "")
                        + "  {" + string.Join(" | ", picker.Items) + "}");
                    AddEntry(t => picker.SelectedIndex = picker.Items.IndexOf(picker.Items.FirstOrDefault(i => string.Equals(i, t, StringComparison.OrdinalIgnoreCase))
                        ?? throw new ArgumentException("the picker has no choice '" + t + "'")),
                        picker.Title, picker.AutomationId, picker.StyleId, PreviousLabel());
                    return;
                case DatePicker date:
                    Line("date" + Id(date) + ": " + date.Date.ToString(date.Format ?? "d"));
                    // Typing sets Date straight from DateTime.Parse in the current culture, where
                    // a device shows a calendar dialog instead; text that does not parse throws a
                    // FormatException, which the host prints as the command's error.
                    AddEntry(t => date.Date = DateTime.Parse(t), date.AutomationId, date.StyleId);
                    return;
                case ProgressBar bar:
                    Line("progress: " + (int)Math.Round(bar.Progress * 100) + "%");
                    return;
                case ActivityIndicator busy:
                    if (busy.IsRunning) Line("(busy)");
                    return;
                case Map map:
                    WalkMap(map);
                    return;
                case ListView list:
                    WalkList(list);
                    return;
                case ItemsView items:
                    WalkItems(items);
                    return;
                case TableView table:
                    WalkTable(table);
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren) WalkElement(child);
        }

        /// <summary>The map's pins (a meter map's renderer draws its bound meters); a tap on a pin does what
        /// the app binds to it: the pin's Clicked, or a meter map's MeterClickCommand with the meter.</summary>
        void WalkMap(Map map)
        {
            m_Maps.Add(map);
            Line("map" + Id(map) + ":");
            m_Indent++;
            int lines = m_Lines.Count;
            if (map is MeterMap meterMap)
            {
                var command = meterMap.MeterClickCommand;
                foreach (var meter in meterMap.Meters ?? Enumerable.Empty<Galrivan.Mobile.Field.Common.CoreApplication.Data.MeterPinModel>())
                    PinLine(meter.Name, meter.Address, meter.Latitude, meter.Longitude, () => { if (command != null && command.CanExecute(meter)) command.Execute(meter); });
            }
            else
            {
                foreach (var pin in map.Pins) PinLine(pin.Label, pin.Address, pin.Position.Latitude, pin.Position.Longitude, pin.SendMarkerClick);
            }
            if (m_Lines.Count == lines) Line("(no pins)");
            m_Indent--;
        }

        void PinLine(string label, string address, double latitude, double longitude, Action tapped)
        {
            Line("pin: " + label + (string.IsNullOrEmpty(address) ? "" : " | " + address) + " | "
                + latitude.ToString("0.######", CultureInfo.InvariantCulture) + "," + longitude.ToString("0.######", CultureInfo.InvariantCulture));
            AddTap(tapped, label);
        }

        string PreviousLabel()
        {
            var last = m_Lines.LastOrDefault(l => l.TrimStart().StartsWith("label: "));
            return last?.TrimStart().Substring(7);
        }

        static string Id(Element e)
        {
            string id = e.AutomationId ?? e.StyleId;
            return string.IsNullOrEmpty(id) ? "" : " (" + id + ")";
        }

        /// <summary>One line per row: the texts of the row's cell through the item template.</summary>
        void Row(Cell cell, Action tapped)
        {
            var texts = new List<string>();
            var outer = m_Row;
            m_Row = texts;
            int taps = m_Taps.Count;
            switch (cell)
            {
                case TextCell text:
                    if (!string.IsNullOrEmpty(text.Text)) texts.Add(text.Text);
                    if (!string.IsNullOrEmpty(text.Detail)) texts.Add(text.Detail);
                    break;
                case SwitchCell sw:
                    texts.Add(sw.Text + ": " + (sw.On ? "on" : "off"));
                    AddTap(() => sw.On = !sw.On, sw.Text);
                    break;
                case EntryCell entry:
                    texts.Add(entry.Label + ": " + entry.Text);
                    AddEntry(t => entry.Text = t, entry.Label, entry.Placeholder);
                    break;
                case ViewCell view:
                    WalkElement(view.View);
                    break;
            }
            m_Row = outer;
            if (texts.Count == 0) return;
            Line("- " + string.Join(" | ", texts));
            // Buttons and gestures inside the row come first; the row itself answers to any of its texts.
            m_Taps.Add(new Target { Names = texts.ToArray(), Act = _ => tapped() });
        }

        void WalkList(ListView list)
        {
            Line("list:");
            m_Indent++;
            // Every templated row is listed and tappable, including rows that would lie off screen
            // on a device, where a row must be scrolled into view before it can be touched.
            var items = list.TemplatedItems;
            if (list.IsGroupingEnabled)
            {
                for (int g = 0; g < items.Count; g++)
                {
                    var group = (Xamarin.Forms.Internals.TemplatedItemsList<ItemsView<Cell>, Cell>)((ITemplatedItemsList<Cell>)items).GetGroup(g);
                    if (group.HeaderContent is TextCell header && !string.IsNullOrEmpty(header.Text)) Line("group: " + header.Text);
                    else if (group.HeaderContent is ViewCell vh) Row(vh, () => { });
                    for (int i = 0; i < group.Count; i++)
                    {
                        int gi = g, ii = i; var cell = group[i];
                        Row(cell, () => list.NotifyRowTapped(gi, ii, cell));
                    }
                }
            }
            else
            {
                for (int i = 0; i < items.Count; i++)
                {
                    int index = i; var cell = items[i];
                    Row(cell, () => list.NotifyRowTapped(index, cell));
                }
            }
            if (items.Count == 0) Line("(empty)");
            m_Indent--;
        }

        static readonly MethodInfo s_CellTapped = typeof(Cell).GetMethod("OnTapped", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

        void WalkTable(TableView table)
        {
            foreach (var section in table.Root)
            {
                Line("section: " + section.Title);
                m_Indent++;
                foreach (var cell in section) { var c = cell; Row(c, () => s_CellTapped.Invoke(c, null)); }
                m_Indent--;
            }
        }

        void WalkItems(ItemsView items)
        {
            Line("list:");
            m_Indent++;
            int count = 0;
            if (items.ItemsSource != null)
            {
                bool grouped = items is GroupableItemsView g && g.IsGrouped;
                foreach (var item in items.ItemsSource)
                {
                    if (grouped && item is IEnumerable group && !(item is string))
                    {
                        var header = Realize(((GroupableItemsView)items).GroupHeaderTemplate, item, items);
                        if (header != null) Row(new ViewCell { View = header }, () => { });
                        foreach (var inner in group) { ItemRow(items, inner); count++; }
                    }
                    else { ItemRow(items, item); count++; }
                }
            }
            if (count == 0)
            {
                if (items.EmptyView is string empty) Line(empty);
                else Line("(empty)");
            }
            m_Indent--;
        }

        void ItemRow(ItemsView items, object item)
        {
            var view = Realize(items.ItemTemplate, item, items);
            Action select = () =>
            {
                if (items is SelectableItemsView s && s.SelectionMode == SelectionMode.Single) s.SelectedItem = item;
                else if (items is SelectableItemsView m && m.SelectionMode == SelectionMode.Multiple) m.SelectedItems.Add(item);
            };
            if (view == null) { Line("- " + item); m_Taps.Add(new Target { Names = new[] { item?.ToString() }, Act = _ => select() }); return; }
            Row(new ViewCell { View = view }, select);
        }

        static View Realize(DataTemplate template, object item, Element parent)
        {
            if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, parent);
            if (template == null) return null;
            var content = template.CreateContent();
            var view = content as View ?? (content as ViewCell)?.View;
            if (view == null) return null;
            view.BindingContext = item;
            view.Parent = parent;
            return view;
        }
    }
}
