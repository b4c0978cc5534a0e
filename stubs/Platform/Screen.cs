// Stands in for the phone's touch screen and Xamarin.Forms' platform renderers: it drives the pages'
// Appearing/Disappearing, draws the current page's visible elements as numbered text lines (walking
// the visual tree, whatever the page) and turns console commands into touches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace Platform
{
    static class Screen
    {
        sealed class Target
        {
            public string Name, Line;
            public bool Disabled;
            public Action Tap, Enter;
            public Action<string> Type, Pick;
        }

        static List<Target> targets = new List<Target>();
        static StringBuilder text;
        static List<Page> shown = new List<Page>();
        static Page lastMain;
        static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> made = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();

        static Page Surface(Application app) => app == null ? null : app.NavigationProxy.ModalStack.LastOrDefault() ?? app.MainPage;

        static IEnumerable<Page> Chain(Page p)
        {
            for (; p != null; p = p is NavigationPage n ? n.CurrentPage : p is TabbedPage t ? t.CurrentPage : p is FlyoutPage f ? f.Detail : null)
                yield return p;
        }

        internal static Page CurrentPage() => Chain(Surface(Application.Current)).LastOrDefault();

        // What the renderers do when pages come and go: enable them and send Appearing/Disappearing.
        internal static void SyncPages()
        {
            var app = Application.Current;
            if (app == null) return;
            if (app.MainPage != lastMain)
            {
                lastMain = app.MainPage;   // a new main page replaces the whole window, modals included
                for (int i = app.NavigationProxy.ModalStack.Count; i > 0; i--) app.NavigationProxy.PopModalAsync(false);
            }
            for (int round = 0; round < 10; round++)
            {
                var now = Chain(Surface(app)).ToList();
                if (now.SequenceEqual(shown)) return;
                var gone = shown.Where(p => !now.Contains(p)).Reverse().ToList();
                shown = now;
                foreach (var p in gone) p.SendDisappearing();
                foreach (var p in now) { p.IsPlatformEnabled = true; p.SendAppearing(); }
            }
        }

        // ---- drawing ----
        internal static string Render()
        {
            text = new StringBuilder();
            targets = new List<Target>();
            var alert = Alert.Pending;
            var app = Application.Current;
            if (alert != null) return alert.ToString();
            if (Surface(app) == null) return "(blank screen)";
            var chain = Chain(Surface(app)).ToList();
            var page = chain.Last();
            bool canGoBack = app.NavigationProxy.ModalStack.Count > 0 || chain.OfType<NavigationPage>().Any(n => n.Navigation.NavigationStack.Count > 1);
            Line($"=== {(string.IsNullOrEmpty(page.Title) ? "" : page.Title + " ")}[{page.GetType().Name}] ===" + (canGoBack ? "  (back)" : ""));
            foreach (var p in chain)
            {
                if (p is TabbedPage tp)
                    Line("Tabs: " + string.Join("  ", tp.Children.Select(c =>
                    {
                        var name = Chain(c).Select(x => x.Title).FirstOrDefault(x => !string.IsNullOrEmpty(x)) ?? Picture(c.IconImageSource) ?? c.GetType().Name;
                        return $"[{Add(new Target { Name = name, Line = name, Tap = () => tp.CurrentPage = c })}] {name}{(c == tp.CurrentPage ? "*" : "")}";
                    })));
                if (p is NavigationPage np && np.CurrentPage != null && NavigationPage.GetTitleView(np.CurrentPage) is View titleView)
                    Walk(titleView, false);
                foreach (var ti in p.ToolbarItems)
                    Item($"(toolbar) {ti.Text ?? Picture(ti.IconImageSource)}", new Target { Name = ti.Text, Disabled = !ti.IsEnabled, Tap = ((IMenuItemController)ti).Activate });
            }
            foreach (var child in Children(page)) Walk(child, false);
            return text.ToString().TrimEnd();
        }

        static void Line(string s)
        {
            if (!string.IsNullOrWhiteSpace(s)) text.AppendLine(s);
        }

        static int Add(Target t)
        {
            targets.Add(t);
            return targets.Count;
        }

        static void Item(string line, Target t)
        {
            t.Line = line;
            Line($"[{Add(t)}] {line}{(t.Disabled ? " (disabled)" : "")}");
        }

        // quiet: the texts are already shown by an enclosing tappable; only interactive children print.
        static void Walk(Element e, bool quiet)
        {
            if (e is VisualElement ve && !ve.IsVisible) return;
            bool off = e is VisualElement v && !v.IsEnabled;
            if (e is View view && !(e is Button || e is ImageButton) &&
                view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
            {
                var texts = string.Join(" | ", Texts(view));
                Item("> " + (texts.Length > 0 ? texts : Picture(view) ?? "(tap)"), new Target { Name = texts, Disabled = off, Tap = () => tap.SendTapped(view) });
                quiet = true;
            }
            switch (e)
            {
                case Label l:
                    if (!quiet) Line(LabelText(l));
                    return;
                case Button b:
                    Item($"({b.Text ?? Picture(b.ImageSource)})", new Target { Name = b.Text, Disabled = off, Tap = b.SendClicked });
                    return;
                case ImageButton ib:
                    Item($"({Picture(ib.Source)})", new Target { Disabled = off, Tap = ib.SendClicked });
                    return;
                case InputView iv when iv is Entry || iv is Editor || iv is SearchBar:
                    string kind = iv is Entry ? "Entry" : iv is Editor ? "Editor" : "SearchBar", value = iv.Text ?? "";
                    if (iv is Entry en && en.IsPassword) value = new string('*', value.Length);
                    Item($"{kind} '{iv.Placeholder}' = \"{value}\"", new Target
                    {
                        Name = iv.Placeholder, Disabled = off || iv.IsReadOnly, Type = s => iv.Text = s,
                        Enter = iv is Entry e1 ? e1.SendCompleted : iv is Editor e2 ? e2.SendCompleted : ((SearchBar)iv).OnSearchButtonPressed
                    });
                    return;
                case Switch sw:
                    Item($"Switch [{(sw.IsToggled ? "on" : "off")}]", new Target { Disabled = off, Tap = () => sw.IsToggled = !sw.IsToggled });
                    return;
                case CheckBox cb:
                    Item($"CheckBox [{(cb.IsChecked ? "x" : " ")}]", new Target { Disabled = off, Tap = () => cb.IsChecked = !cb.IsChecked });
                    return;
                case Picker pk:
                    Item($"Picker '{pk.Title}' = {(pk.SelectedIndex >= 0 && pk.SelectedIndex < pk.Items.Count ? pk.Items[pk.SelectedIndex] : "")}  {{{string.Join(" | ", pk.Items)}}}",
                        new Target { Name = pk.Title, Disabled = off, Pick = s => pk.SelectedIndex = Choose(pk.Items, s) });
                    return;
                case DatePicker dp:
                    Item($"DatePicker = {dp.Date:yyyy-MM-dd}", new Target { Disabled = off, Pick = s => dp.Date = DateTime.ParseExact(s, "yyyy-MM-dd", CultureInfo.InvariantCulture) });
                    return;
                case TimePicker tm:
                    Item($"TimePicker = {tm.Time:hh\\:mm}", new Target { Disabled = off, Pick = s => tm.Time = TimeSpan.ParseExact(s, "hh\\:mm", CultureInfo.InvariantCulture) });
                    return;
                case WebView wv:
                    Line("WebView: " + (wv.Source is UrlWebViewSource u ? u.Url : wv.Source is HtmlWebViewSource h ? Clean(Regex.Replace(h.Html ?? "", "<[^>]*>", " ")) : ""));
                    return;
                case ActivityIndicator ai:
                    if (ai.IsRunning) Line("(busy...)");
                    return;
                case Image _:
                    return;
                case ListView lv:
                    if (lv.HeaderElement != null) Walk(lv.HeaderElement, quiet);
                    // Every row is drawn and can be tapped, however long the list; the Android
                    // ListView only has cells for the rows that fit on the screen.
                    var cells = lv.TemplatedItems;
                    for (int i = 0; i < cells.Count; i++)
                    {
                        var (cell, index) = (cells[i], i);
                        var content = (cell as ViewCell)?.View;
                        var row = cell is TextCell tc ? Clean(tc.Text + " " + tc.Detail) : content != null ? string.Join(" | ", Texts(content)) : cell.GetType().Name;
                        Item("> " + row, new Target { Name = row, Disabled = off || !cell.IsEnabled, Tap = () => lv.NotifyRowTapped(index, cell) });
                        if (content != null) Walk(content, true);
                    }
                    if (lv.FooterElement != null) Walk(lv.FooterElement, quiet);
                    return;
                case CarouselView cv:
                    var slides = cv.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
                    if (slides.Count == 0) return;
                    int at = Math.Clamp(cv.Position, 0, slides.Count - 1);
                    Item($"Carousel {at + 1}/{slides.Count} (pick a number to swipe)", new Target { Disabled = off, Pick = s => cv.Position = int.Parse(s) - 1 });
                    Walk(Make(cv, slides[at]), quiet);
                    return;
                case ItemsView items:
                    // All items get a view and are drawn, unlike the Android CollectionView, which
                    // only realises the items in view.
                    foreach (var item in items.ItemsSource?.Cast<object>().ToList() ?? new List<object>())
                    {
                        var content = Make(items, item);
                        if (items is SelectableItemsView sel && sel.SelectionMode != SelectionMode.None)
                        {
                            var row = string.Join(" | ", Texts(content));
                            Item("> " + row, new Target { Name = row, Disabled = off, Tap = () => sel.SelectedItem = item });
                            Walk(content, true);
                        }
                        else Walk(content, quiet);
                    }
                    return;
            }
            var children = Children(e);
            foreach (var child in children) Walk(child, quiet);
            if (children.Count == 0 && !quiet && e.GetType().GetProperty("Text")?.GetValue(e) is string other) Line(Clean(other));
        }

        static List<Element> Children(Element e)
        {
            IEnumerable<Element> kids = ((IElementController)e).LogicalChildren;
            if (e is Grid) kids = kids.OrderBy(k => Grid.GetRow(k)).ThenBy(k => Grid.GetColumn(k));
            return kids.ToList();
        }

        // A row of an ItemsView, made from its ItemTemplate as the renderer would, kept while the list lives.
        static View Make(ItemsView owner, object item)
        {
            // Each item keeps its own view while the list lives; the Android renderer recycles a
            // few views and rebinds them as items scroll.
            var rows = made.GetOrCreateValue(owner);
            if (item != null && rows.TryGetValue(item, out var view)) return view;
            var template = owner.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, owner) : owner.ItemTemplate;
            view = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
            view.BindingContext = item;
            view.Parent = owner;
            if (item != null) rows[item] = view;
            return view;
        }

        static IEnumerable<string> Texts(Element e)
        {
            if (e is VisualElement v && !v.IsVisible) yield break;
            var own = e is Label l ? LabelText(l) : e is Button b ? Clean(b.Text) : null;
            if (own != null) yield return own;
            foreach (var child in Children(e))
                foreach (var t in Texts(child)) yield return t;
        }

        static string LabelText(Label l) => Clean(l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text);

        static string Clean(string s) => string.IsNullOrWhiteSpace(s) ? null : Regex.Replace(Regex.Replace(s.Trim(), @"\s*\n\s*", " / "), @"[ \t\r]+", " ");

        static string Picture(Element e) => e is Image i ? Picture(i.Source) : ((IElementController)e).LogicalChildren.Select(Picture).FirstOrDefault(p => p != null);

        static string Picture(ImageSource s) => s switch
        {
            FileImageSource f => $"[{f.File}]",
            UriImageSource u => $"[{u.Uri?.Segments.LastOrDefault()}]",
            FontImageSource g => $"[glyph {g.Glyph}]",
            null => null,
            _ => "[image]"
        };

        static int Choose(IList<string> choices, string s)
        {
            for (int i = 0; i < choices.Count; i++)
                if (string.Equals(choices[i], s, StringComparison.OrdinalIgnoreCase)) return i;
            if (int.TryParse(s, out var n) && n >= 1 && n <= choices.Count) return n - 1;
            throw new InvalidOperationException($"'{s}' is not one of: {string.Join(" | ", choices)}");
        }

        // ---- touching ----
        internal static void Run(string line)
        {
            var (cmd, rest) = Split(line.Trim());
            var alert = Alert.Pending;
            if (alert != null && cmd != "screen")
            {
                if (cmd == "tap" || cmd == "type" || cmd == "enter" || cmd == "pick")
                    throw new InvalidOperationException($"a {alert.Kind.ToLowerInvariant()} is open: answer it first (answer K, or back)");
                if (cmd == "back") alert.Cancel();
                else alert.Answer(cmd == "answer" ? rest : line);
                return;
            }
            Render();
            string what, arg;
            switch (cmd)
            {
                case "screen":
                    return;
                case "back":
                    // On the first page Android would close the activity; here only a line is
                    // printed and the app keeps running.
                    if (!Surface(Application.Current).SendBackButtonPressed()) Phone.Show("(back on the first page: the phone would leave the app)");
                    return;
                case "tap":
                    Do(Find(rest).Tap, "tap");
                    return;
                case "enter":
                    Do(Find(rest).Enter, "enter");
                    return;
                case "type":
                    (what, arg) = Split(rest);
                    var t = Find(what);
                    Do(t.Type == null ? null : () => t.Type(arg), "type");
                    return;
                case "pick":
                    (what, arg) = Split(rest);
                    var p = Find(what);
                    Do(p.Pick == null ? null : () => p.Pick(arg), "pick");
                    return;
                case "answer":
                    throw new InvalidOperationException("no alert is shown");
                default:
                    throw new InvalidOperationException($"unknown command '{cmd}'; commands: tap N, type N text, enter N, pick N item, back, answer K, screen, wait text, quit");
            }

            void Do(Action action, string verb)
            {
                if (action == null) throw new InvalidOperationException($"can't {verb} that");
                action();
            }
        }

        static Target Find(string key)
        {
            if (int.TryParse(key, out var n))
                return n >= 1 && n <= targets.Count ? Check(targets[n - 1]) : throw new InvalidOperationException($"no [{n}] on the screen");
            return Check(targets.FirstOrDefault(t => string.Equals(t.Name, key, StringComparison.OrdinalIgnoreCase))
                ?? targets.FirstOrDefault(t => t.Line.Contains(key, StringComparison.OrdinalIgnoreCase))
                ?? throw new InvalidOperationException($"nothing on the screen matches '{key}'"));
        }

        static Target Check(Target t) => t.Disabled ? throw new InvalidOperationException($"'{t.Line}' is disabled") : t;

        // First word (or "quoted words") and the rest.
        static (string, string) Split(string s)
        {
            s = (s ?? "").Trim();
            if (s.StartsWith("\""))
            {
                int close = s.IndexOf('"', 1);
                if (close > 0) return (s.Substring(1, close - 1), s.Substring(close + 1).Trim());
            }
            int space = s.IndexOf(' ');
            return space < 0 ? (s, "") : (s.Substring(0, space), s.Substring(space + 1).Trim());
        }
    }
}
