// The phone stand-in: what the screen shows. Reads the visible page's visual tree into lines
// (title, toolbar, tabs, labels, fields, buttons, switches, pickers, images, list rows, map pins) and keeps,
// for each tappable thing, what a finger on it would do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Input;
using MelriTix.Core.Controls;
using Xamarin.Forms;

namespace PhoneStandIn
{
    /// <summary>One line of the screen; Tap is set when a finger can press it, Row for list rows.</summary>
    public sealed class ScreenItem
    {
        public string Text;
        public int Number;
        public int Row;
        public Action Tap;
        public Element Element;

        public override string ToString() =>
            Row > 0 ? $"  row {Row}: {Text}" : Number > 0 ? $"[{Number}] {Text}" : "    " + Text;
    }

    /// <summary>The screen at one moment: the visible page and its lines.</summary>
    public sealed class PhoneView
    {
        public Page Page { get; private set; }
        public List<ScreenItem> Items { get; } = new List<ScreenItem>();
        private string _title;
        private int _number, _row;
        private Element _textRoot;

        /// <summary>Reads the screen; <paramref name="current"/> is the page the user sees (modal on top, detail of a menu page).</summary>
        public static PhoneView Read(Page current)
        {
            var view = new PhoneView { Page = current };
            if (current == null) { view._title = "(no page)"; return view; }
            var flyout = Ancestors(current).OfType<FlyoutPage>().FirstOrDefault();
            var shown = flyout != null && flyout.IsPresented ? flyout.Flyout : current;
            view._title = TitleOf(shown);
            foreach (var tabs in Ancestors(current).OfType<TabbedPage>()) view.AddTabs(tabs);
            foreach (var page in new[] { shown }.Concat(shown == current ? Ancestors(current) : Enumerable.Empty<Page>()))
                foreach (var tool in page.ToolbarItems)
                    view.Add($"toolbar: {TextOf(tool)}", tool, () => ((IMenuItemController)tool).Activate());
            if (NavigationPage.GetTitleView(shown) is View titleView && string.IsNullOrEmpty(shown.Title))
                view._title = CollectText(titleView);
            view.Walk(shown);
            return view;
        }

        public override string ToString()
        {
            var text = new StringBuilder($"== {_title} ==\n");
            foreach (var item in Items) text.Append(item).Append('\n');
            return text.ToString();
        }

        private static IEnumerable<Page> Ancestors(Page page)
        {
            for (var e = page.Parent; e != null; e = e.Parent)
                if (e is Page p) yield return p;
        }

        private static string TitleOf(Page page) => string.IsNullOrEmpty(page.Title) ? page.GetType().Name : page.Title;

        private void AddTabs(TabbedPage tabs)
        {
            foreach (var child in tabs.Children)
            {
                var tab = child;
                if (tab == tabs.CurrentPage) Add($"tab: *{TitleOf(tab)}*", tab);
                else Add($"tab: {TitleOf(tab)}", tab, () => tabs.CurrentPage = tab);
            }
        }

        private ScreenItem Add(string text, Element element, Action tap = null)
        {
            var item = new ScreenItem { Text = text, Element = element, Tap = tap, Number = tap != null ? ++_number : 0 };
            Items.Add(item);
            return item;
        }

        private void AddRow(string text, Element element, Action tap) =>
            Items.Add(new ScreenItem { Text = text, Element = element, Tap = tap, Row = ++_row });

        private void Walk(Element element)
        {
            if (element == null || element is VisualElement v && !v.IsVisible) return;
            if (element != _textRoot && element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
            {
                Add(Describe(view) ?? CollectText(view), view, () => tap.SendTapped(view));
                return;
            }
            switch (element)
            {
                case Page page when !(page is ContentPage):
                    return; // a container page's children are reached through the current page
                case ContentPage page:
                    Walk(page.Content);
                    return;
                case ListView list:
                    WalkList(list);
                    return;
                case ItemsView items:
                    WalkItems(items, items.ItemsSource, items.ItemTemplate, items is GroupableItemsView g && g.IsGrouped ? g.GroupHeaderTemplate : null,
                        item => items is SelectableItemsView s && s.SelectionMode != SelectionMode.None ? () => s.SelectedItem = item : (Action)null);
                    return;
                case Button button:
                    Add($"({button.Text}){(button.IsEnabled ? "" : " disabled")}", button, button.IsEnabled ? button.SendClicked : (Action)null);
                    return;
                case Switch toggle:
                    Add($"switch {Name(toggle)}: {(toggle.IsToggled ? "on" : "off")}", toggle, () => toggle.IsToggled = !toggle.IsToggled);
                    return;
                case PelrivikCustomMap map:
                    WalkPins(map);
                    return;
            }
            var text = Describe(element);
            if (text != null) { if (text != "") Add(text, element); return; }
            if (ItemsControl(element, out var source, out var template) && element.LogicalChildren.Count == 0)
            {
                var command = element.GetType().GetProperty("ItemTappedCommand")?.GetValue(element) as ICommand;
                WalkItems(element, source, template, null, item => command != null ? () => command.Execute(item) : (Action)null);
                return;
            }
            IEnumerable<Element> children = element.LogicalChildren;
            if (element is Grid)
                children = children.OrderBy(c => Grid.GetRow((BindableObject)c)).ThenBy(c => Grid.GetColumn((BindableObject)c)).ToList();
            foreach (var child in children) Walk(child);
        }

        /// <summary>
        /// A map is not drawn; each custom pin is a line. A tap does what the map renderer does when
        /// the pin's callout is tapped: selects the pin, then runs the map's CalloutClickedCommand.
        /// </summary>
        private void WalkPins(PelrivikCustomMap map)
        {
            foreach (var pin in map.CustomPins ?? Enumerable.Empty<MelriTix.Core.Models.CalloutPin>())
                Add($"pin: {string.Join(" · ", new[] { pin.Title, pin.Subtitle }.Where(t => !string.IsNullOrWhiteSpace(t)).Select(Clean))}", pin, map.DontShowCallout ? (Action)null : () =>
                {
                    map.SelectedPin = pin;
                    if (map.CalloutClickedCommand?.CanExecute(pin) == true) map.CalloutClickedCommand.Execute(pin);
                });
        }

        /// <summary>The line for a plain element that shows something, or null for containers.</summary>
        private static string Describe(Element element)
        {
            switch (element)
            {
                case Label label:
                    return Clean(label.FormattedText?.ToString() ?? label.Text);
                case Entry entry:
                    return $"entry {Name(entry)}: {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}";
                case Editor editor:
                    return $"editor {Name(editor)}: {editor.Text}";
                case SearchBar search:
                    return $"search {Name(search)}: {search.Text}";
                case Picker picker:
                    return $"picker {Name(picker)}: {picker.SelectedItem} ({string.Join(" / ", picker.Items.Take(8))}{(picker.Items.Count > 8 ? " / ..." : "")})";
                case Image image:
                    return image.Source == null ? "" : $"image: {SourceOf(image.Source)}";
                case ActivityIndicator busy:
                    return busy.IsRunning ? "(busy)" : "";
                case WebView web:
                    return $"web: {(web.Source is UrlWebViewSource url ? url.Url : web.Source is HtmlWebViewSource html ? Short(html.Html) : web.GetType().GetProperty("Uri")?.GetValue(web))}";
                case BoxView _:
                    return "";
            }
            return null;
        }

        /// <summary>A field's name as the user sees it: its placeholder or title, else its x:Name.</summary>
        internal static string Name(VisualElement field)
        {
            var shown = (field as Entry)?.Placeholder ?? (field as Editor)?.Placeholder ?? (field as SearchBar)?.Placeholder ?? (field as Picker)?.Title;
            return $"\"{(string.IsNullOrEmpty(shown) ? field.StyleId ?? field.AutomationId : shown)}\"";
        }

        private static string SourceOf(ImageSource source) =>
            source is FileImageSource file ? file.File : source is UriImageSource uri ? uri.Uri?.ToString() : source is FontImageSource font ? font.Glyph : source?.GetType().Name;

        private static string TextOf(ToolbarItem tool) =>
            !string.IsNullOrEmpty(tool.Text) ? tool.Text : SourceOf(tool.IconImageSource) ?? tool.StyleId ?? "(icon)";

        /// <summary>Text on one line, without icon-font glyphs (private use characters), which show as pictures.</summary>
        private static string Clean(string text) =>
            System.Text.RegularExpressions.Regex.Replace(System.Text.RegularExpressions.Regex.Replace(text ?? "", @"[\uE000-\uF8FF]", ""), @"\s+", " ").Trim();

        private static string Short(string text)
        {
            text = System.Text.RegularExpressions.Regex.Replace(text ?? "", "<[^>]*>", " ");
            text = System.Text.RegularExpressions.Regex.Replace(text, @"\s+", " ").Trim();
            return text.Length > 80 ? text.Substring(0, 80) + "..." : text;
        }

        /// <summary>The words a row or a tappable box shows: its labels, buttons and fields, joined.</summary>
        internal static string CollectText(Element element)
        {
            var inner = new PhoneView { _textRoot = element };
            inner.Walk(element);
            var words = inner.Items.Select(i => i.Text.StartsWith("image: ") ? "" : i.Text).Where(t => !string.IsNullOrWhiteSpace(t)).ToList();
            if (words.Count == 0) words = inner.Items.Select(i => i.Text).Where(t => !string.IsNullOrWhiteSpace(t)).ToList();
            return string.Join(" · ", words);
        }

        private static string CellText(Cell cell)
        {
            switch (cell)
            {
                case TextCell text: return string.Join(" · ", new[] { text.Text, text.Detail }.Where(t => !string.IsNullOrWhiteSpace(t)));
                case ViewCell view: return CollectText(view.View);
                default: return cell?.ToString() ?? "";
            }
        }

        private void WalkList(ListView list)
        {
            if (list.Header is View header) Walk(header);
            var rows = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (list.IsGroupingEnabled)
            {
                for (var g = 0; g < rows.Count; g++)
                {
                    var group = rows.GetGroup(g);
                    Add($"-- {CellText(group.HeaderContent)} --", list);
                    for (var i = 0; i < group.Count; i++)
                    {
                        var (gi, ii, cell) = (g, i, group[i]);
                        AddRow(CellText(cell), cell, () => TapRow(list, cell, () => list.NotifyRowTapped(gi, ii, cell)));
                    }
                }
            }
            else
            {
                for (var i = 0; i < rows.Count; i++)
                {
                    var (ii, cell) = (i, rows[i]);
                    AddRow(CellText(cell), cell, () => TapRow(list, cell, () => list.NotifyRowTapped(ii, cell)));
                }
            }
            if (list.Footer is View footer) Walk(footer);
        }

        /// <summary>A ListView tap: selection and ItemTapped, then the attached tap behaviour's command when it does not listen itself.</summary>
        private static void TapRow(ListView list, Cell cell, Action notify)
        {
            notify();
            var property = _behaviorCommand.Value;
            if (property == null || !(list.GetValue(property) is ICommand command)) return;
            var handlers = typeof(ListView).GetField("ItemTapped", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(list) as Delegate;
            if (handlers?.GetInvocationList().Any(h => h.Method.DeclaringType?.FullName?.Contains("ListViewAttachedBehavior") == true) == true) return;
            if (command.CanExecute(cell.BindingContext)) command.Execute(cell.BindingContext);
        }

        private static readonly Lazy<BindableProperty> _behaviorCommand = new Lazy<BindableProperty>(() =>
            AppDomain.CurrentDomain.GetAssemblies().SelectMany(SafeTypes).FirstOrDefault(t => t.Name == "ListViewAttachedBehavior")
                ?.GetField("CommandProperty", BindingFlags.Public | BindingFlags.Static)?.GetValue(null) as BindableProperty);

        private static IEnumerable<Type> SafeTypes(Assembly assembly)
        {
            try { return assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        /// <summary>A control with ItemsSource and ItemTemplate that draws its items itself.</summary>
        private static bool ItemsControl(Element element, out IEnumerable source, out DataTemplate template)
        {
            source = element.GetType().GetProperty("ItemsSource")?.GetValue(element) as IEnumerable;
            template = element.GetType().GetProperty("ItemTemplate")?.GetValue(element) as DataTemplate;
            return source != null;
        }

        /// <summary>Rows made from a template per item (for a selector, the template it picks); tap = the row's tap gesture, else select.</summary>
        private void WalkItems(Element owner, IEnumerable source, DataTemplate template, DataTemplate groupHeader, Func<object, Action> select)
        {
            if (source == null) return;
            foreach (var entry in source)
            {
                if (groupHeader != null && entry is IEnumerable group && !(entry is string))
                {
                    Add($"-- {CollectText(Content(owner, groupHeader, entry))} --", owner);
                    foreach (var item in group) AddItem(owner, template, item, select);
                }
                else AddItem(owner, template, entry, select);
            }
        }

        private void AddItem(Element owner, DataTemplate template, object item, Func<object, Action> select)
        {
            var content = Content(owner, template, item);
            var text = content == null ? item?.ToString() : CollectText(content);
            var tap = content?.Descendants().Prepend(content).OfType<View>()
                .SelectMany(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Select(g => (v, g))).FirstOrDefault();
            AddRow(text, content ?? owner, tap?.g != null ? () => tap.Value.g.SendTapped(tap.Value.v) : select(item));
        }

        private static Element Content(Element owner, DataTemplate template, object item)
        {
            if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, owner);
            if (template == null) return null;
            var content = template.CreateContent();
            if (content is ViewCell cell) { cell.BindingContext = item; cell.Parent = owner; return cell.View; }
            if (content is Cell other) { other.BindingContext = item; return new Label { Text = CellText(other) }; }
            var view = content as View;
            if (view != null) { view.BindingContext = item; view.Parent = owner; }
            return view;
        }
    }
}
