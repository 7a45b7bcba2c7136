// The phone stand-in (not a phone): gives Xamarin.Forms its platform services, starts the app
// (new CRM.App()) on its own main thread, shows the current page as text and takes the user's
// commands: tap, type, pick, back, go, menu, png, network, screen; an open alert waits for ok, cancel or
// the text of a choice. It also provides what the phone provides to the app: the dialogs
// (Acr.UserDialogs), toasts (IMessage), preferences, network state and a data folder (Xamarin.Essentials stand-in).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Switch = Xamarin.Forms.Switch;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microcharts.Forms;
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using XEssentials = Xamarin.Essentials;

namespace Phone
{
    public sealed class PhoneDevice : IUserDialogs
    {
        /// <summary>How long the main thread must stay quiet before a screen is shown.</summary>
        public int QuietMs { get; set; } = int.TryParse(Environment.GetEnvironmentVariable("CRM_DEVICE_QUIET_MS"), out var q) ? q : 700;

        /// <summary>The longest wait for the app to become idle after a command.</summary>
        public int LimitMs { get; set; } = 20000;

        readonly List<Dialog> dialogs = new();
        readonly List<string> notices = new();
        readonly List<object> shown = new();
        MainLoop loop;
        Page appeared;
        string loading;
        static int httpInFlight;
        static bool httpWatched;

        sealed class Dialog
        {
            public string Title, Message, Accept, Cancel;
            public string[] Buttons = Array.Empty<string>();
            public Action<string> Answer;
        }

        /// <summary>Starts the app on the phone and returns its first screen.</summary>
        public string Start()
        {
            WatchHttp();
            loop = new MainLoop();
            loop.Invoke(() =>
            {
                Device.PlatformServices = new PlatformServices(loop, Notice);
                Device.Info = new PhoneInfo();
                Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                UserDialogs.Instance = this;
                DependencyService.RegisterSingleton<CRM.Services.IMessage>(new Toast(Notice));
                // A Forms platform shows these alert and action-sheet requests as native dialogs;
                // this stub only queues them, so the page's DisplayAlert or DisplayActionSheet
                // task stays pending until a later ok, cancel or choose command answers it.
                MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) =>
                    Push(new Dialog { Title = args.Title, Message = args.Message, Accept = args.Accept, Cancel = args.Cancel, Answer = a => args.SetResult(a == "ok") }));
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) =>
                    Push(new Dialog { Title = args.Title, Cancel = args.Cancel, Accept = args.Destruction, Buttons = args.Buttons?.ToArray() ?? Array.Empty<string>(), Answer = a => args.SetResult(a == "ok" ? args.Destruction : a == "cancel" ? args.Cancel : a) }));
                var app = (Application)Activator.CreateInstance(Type.GetType("CRM.App, CRM", true));
                Enable(app.MainPage);
                return true;
            });
            return WaitAndShow();
        }

        /// <summary>Switches the phone off: the app's main thread stops.</summary>
        public void Stop() => loop?.Stop();

        /// <summary>Runs one command as the user types it and returns the screen that follows.</summary>
        public string Send(string command)
        {
            var words = (command ?? "").Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0] == "screen")
                return WaitAndShow();
            try
            {
                var result = loop.Invoke(() => Run(words));
                var screen = WaitAndShow();
                return result == null ? screen : result + "\n" + screen;
            }
            catch (Exception e)
            {
                return "?? " + e.Message + "\n" + WaitAndShow();
            }
        }

        string Run(string[] w)
        {
            string Arg(int i) => w.Length > i ? w[i] : throw new ArgumentException("missing argument");
            if (dialogs.Count > 0 && w[0] is "ok" or "cancel" || dialogs.Count > 0 && w[0] == "choose")
            {
                var d = dialogs[0];
                dialogs.RemoveAt(0);
                d.Answer(w[0] == "choose" ? string.Join(' ', w.Skip(1)) : w[0] == "ok" && d.Accept == null ? "cancel" : w[0]);
                return null;
            }
            if (dialogs.Count > 0 && w[0] != "network")
                throw new InvalidOperationException("an alert is open: answer it with ok, cancel or choose TEXT");
            switch (w[0])
            {
                case "tap":
                    return Tap(Arg(1));
                case "type":
                    return TypeText(Element(Arg(1)), w.Length > 2 ? w[2] : "");
                case "pick":
                    return Pick(Element(Arg(1)), int.Parse(Arg(2)));
                case "back":
                    Back();
                    return null;
                case "go":
                    _ = Shell.Current.GoToAsync(Arg(1));
                    return null;
                case "menu":
                    var items = Shell.Current.Items.Where(i => i.FlyoutItemIsVisible && i.IsEnabled).ToList();
                    if (w.Length > 1)
                    {
                        _ = Shell.Current.GoToAsync("//" + items[int.Parse(w[1]) - 1].Route);
                        return null;
                    }
                    return "menu: " + string.Join(" ", items.Select((i, n) => $"({n + 1}) {i.Title}"));
                case "png":
                    return Png(Element(Arg(1)), Arg(2));
                case "network":
                    // The real Xamarin.Essentials Connectivity.NetworkAccess is read-only and
                    // reports the device's actual connection; here it is set by the network
                    // command.
                    XEssentials.Connectivity.NetworkAccess = Arg(1) == "off" ? XEssentials.NetworkAccess.None : XEssentials.NetworkAccess.Internet;
                    return "network " + XEssentials.Connectivity.NetworkAccess;
                default:
                    throw new ArgumentException("unknown command " + w[0]);
            }
        }

        object Element(string n)
        {
            int i = int.Parse(n);
            if (i < 1 || i > shown.Count) throw new ArgumentException("no element " + n);
            return shown[i - 1];
        }

        string Tap(string target)
        {
            var parts = target.Split('.');
            var element = Element(parts[0]);
            if (parts.Length > 1)
                return TapRow(element, int.Parse(parts[1]), parts.Length > 2 ? int.Parse(parts[2]) : 0);
            switch (element)
            {
                // Only Clicked is raised; the Pressed and Released events that a real touch on a
                // Xamarin.Forms button also raises never fire here.
                case Button b: ((IButtonController)b).SendClicked(); break;
                case ImageButton ib: ((IButtonController)ib).SendClicked(); break;
                case ToolbarItem t: ((IMenuItemController)t).Activate(); break;
                case Switch s: s.IsToggled = !s.IsToggled; break;
                case CheckBox c: c.IsChecked = !c.IsChecked; break;
                case View v when Tappable(v) != null:
                    Tappable(v).SendTapped(v);
                    break;
                default: throw new ArgumentException("element " + parts[0] + " cannot be tapped");
            }
            return null;
        }

        /// <summary>Taps row R of a list, or its K-th button when K is given.</summary>
        string TapRow(object element, int row, int button)
        {
            switch (element)
            {
                case ListView lv when button > 0:
                    {
                        var cell = ListRows(lv).ElementAt(row - 1).cell as ViewCell;
                        ((IButtonController)Descendants(cell.View).OfType<Button>().ElementAt(button - 1)).SendClicked();
                        return null;
                    }
                case ListView lv:
                    {
                        var (group, index, cell) = ListRows(lv).ElementAt(row - 1);
                        if (lv.IsGroupingEnabled) lv.NotifyRowTapped(group, index, cell);
                        else lv.NotifyRowTapped(index, cell);
                        return null;
                    }
                case CollectionView cv:
                    {
                        var item = Items(cv.ItemsSource).ElementAt(row - 1);
                        var view = ItemView(cv, cv.ItemTemplate, item);
                        if (button > 0)
                        {
                            ((IButtonController)Descendants(view).OfType<Button>().ElementAt(button - 1)).SendClicked();
                            return null;
                        }
                        var tapped = view == null ? null : Descendants(view).OfType<View>().FirstOrDefault(v => Tappable(v) != null);
                        if (tapped != null) Tappable(tapped).SendTapped(tapped);
                        else cv.SelectedItem = item;
                        return null;
                    }
                default:
                    throw new ArgumentException("not a list");
            }
        }

        static TapGestureRecognizer Tappable(View v) => v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();

        static string TypeText(object element, string text)
        {
            switch (element)
            {
                // A keyboard changes the text one keystroke at a time and raises TextChanged for
                // each; this sets the whole text at once, so TextChanged fires a single time
                // before Completed.
                case Entry e: e.Text = text; e.SendCompleted(); break;
                case SearchBar s: s.Text = text; s.OnSearchButtonPressed(); break;
                case Editor ed: ed.Text = text; break;
                case DatePicker d: d.Date = DateTime.Parse(text, System.Globalization.CultureInfo.InvariantCulture); break;
                default: throw new ArgumentException("cannot type into this element");
            }
            return null;
        }

        static string Pick(object element, int index)
        {
            if (element is not Picker p) throw new ArgumentException("not a picker");
            p.SelectedIndex = index;
            return null;
        }

        void Back()
        {
            var main = Application.Current.MainPage;
            var modal = main.Navigation.ModalStack;
            if (modal.Count > 0)
            {
                if (!modal[modal.Count - 1].SendBackButtonPressed())
                    _ = main.Navigation.PopModalAsync();
            }
            else
                main.SendBackButtonPressed();
        }

        string Png(object element, string file)
        {
            if (element is not ChartView view || view.Chart == null) throw new ArgumentException("not a chart");
            // Drawn in the screen's pixels, as the phone draws a chart view.
            int width = (int)((view.WidthRequest > 0 ? view.WidthRequest : 400) * Device.Info.ScalingFactor);
            int height = (int)((view.HeightRequest > 0 ? view.HeightRequest : 300) * Device.Info.ScalingFactor);
            using (var surface = SKSurface.Create(new SKImageInfo(width, height)))
            {
                view.Chart.Draw(surface.Canvas, width, height);
                using var image = surface.Snapshot();
                using var data = image.Encode(SKEncodedImageFormat.Png, 100);
                File.WriteAllBytes(file, data.ToArray());
            }
            return $"saved {file} ({width}x{height})";
        }

        // ---- what the phone provides: dialogs, loading, notices ----

        void Push(Dialog d) => dialogs.Add(d);

        /// <summary>A short message shown once on the next screen (toasts and the like).</summary>
        public void Notice(string text)
        {
            lock (notices) notices.Add(text);
        }

        public void Alert(string message, string title = null, string okText = null) =>
            Post(() => Push(new Dialog { Title = title, Message = message, Accept = okText ?? "OK", Answer = _ => { } }));

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null)
        {
            var answer = new TaskCompletionSource<bool>();
            Post(() => Push(new Dialog { Title = title, Message = message, Accept = okText ?? "OK", Cancel = cancelText ?? "Cancel", Answer = a => answer.TrySetResult(a == "ok") }));
            return answer.Task;
        }

        /// <summary>
        /// Unlike Acr.UserDialogs, which shows a loading overlay over the app, this only keeps the
        /// title; WaitAndShow treats a non-null value as busy, and Render prints it as a LOADING
        /// line.
        /// </summary>
        public void ShowLoading(string title = null) => loading = title ?? "";

        public void HideLoading() => loading = null;

        void Post(Action a) => loop.Post(_ => a(), null);

        // ---- waiting and showing ----

        static void WatchHttp()
        {
            if (httpWatched) return;
            httpWatched = true;
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                    {
                        if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref httpInFlight);
                        else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref httpInFlight);
                    }), (name, a, b) => true);
            }));
        }

        /// <summary>The phone's toast: a notice on the next screen.</summary>
        sealed class Toast : CRM.Services.IMessage
        {
            readonly Action<string> show;
            public Toast(Action<string> show) => this.show = show;
            public void ShortAlert(string message) => show(message);
        }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;
            public Observer(Action<T> next) => this.next = next;
            public void OnCompleted() { }
            public void OnError(Exception error) { }
            public void OnNext(T value) => next(value);
        }

        /// <summary>Waits until the app is idle: nothing ran on its main thread for a while, no
        /// request to a server is open and no loading indicator shows (meanwhile, as a platform, it
        /// sends appearing and disappearing as pages change); then returns the screen.</summary>
        public string WaitAndShow()
        {
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < LimitMs)
            {
                if (loop.Invoke(Lifecycle, probe: true) || Volatile.Read(ref httpInFlight) > 0 || loading != null)
                    loop.Touch();
                Thread.Sleep(20);
                if (loop.IsQuiet(QuietMs))
                    break;
            }
            return Screen = loop.Invoke(Render, probe: true);
        }

        /// <summary>The screen shown last.</summary>
        public string Screen { get; private set; }

        /// <summary>Sends Appearing to the page now shown and Disappearing to the one before; true
        /// when it changed.</summary>
        bool Lifecycle()
        {
            var page = CurrentPage();
            Enable(Application.Current?.MainPage);
            if (page == appeared) return false;
            // A platform's renderers send these events as navigation completes; here they are sent
            // only from WaitAndShow's polling, so a page appears when the device next checks
            // rather than at the moment it is pushed.
            appeared?.SendDisappearing();
            appeared = page;
            if (page != null)
            {
                Enable(page);
                page.SendAppearing();
            }
            return true;
        }

        static void Enable(Page page)
        {
            if (page != null && !page.IsPlatformEnabled) page.IsPlatformEnabled = true;
        }

        static Page CurrentPage()
        {
            var main = Application.Current?.MainPage;
            if (main == null) return null;
            var modal = main.Navigation.ModalStack;
            return Unwrap(modal.Count > 0 ? modal[modal.Count - 1] : main);
        }

        static Page Unwrap(Page p) => p switch
        {
            Shell s => Unwrap(ShellPage(s)),
            NavigationPage n => n.CurrentPage == null ? n : Unwrap(n.CurrentPage),
            FlyoutPage f => Unwrap(f.Detail),
            TabbedPage t => t.CurrentPage == null ? t : Unwrap(t.CurrentPage),
            _ => p,
        };

        /// <summary>The page a Shell shows, created from its template as a platform would.</summary>
        static Page ShellPage(Shell s)
        {
            if (s.CurrentPage != null) return s.CurrentPage;
            var content = s.CurrentItem?.CurrentItem?.CurrentItem;
            return content == null ? s : ((IShellContentController)content).GetOrCreateContent();
        }

        string Render()
        {
            var sb = new StringBuilder();
            shown.Clear();
            var page = CurrentPage();
            var route = Shell.Current?.CurrentState?.Location?.ToString();
            sb.Append("== ").Append(page?.GetType().Name ?? "(no page)");
            if (!string.IsNullOrEmpty(page?.Title)) sb.Append(" \"").Append(page.Title).Append('"');
            if (route != null) sb.Append("  [").Append(route).Append(']');
            sb.AppendLine();
            if (page != null)
            {
                foreach (var item in page.ToolbarItems)
                    Line(sb, item, "toolbar: " + item.Text);
                Walk(sb, page, 0);
            }
            if (loading != null) sb.AppendLine("LOADING: " + loading);
            lock (notices)
            {
                foreach (var n in notices) sb.AppendLine("NOTICE: " + n);
                notices.Clear();
            }
            while (loop.Crashes.TryDequeue(out var e)) sb.AppendLine("CRASH: " + e.GetType().Name + ": " + e.Message);
            foreach (var d in dialogs.Take(1))
            {
                sb.Append("ALERT: ").Append(d.Title).Append(" | ").Append(d.Message);
                foreach (var b in d.Buttons) sb.Append(" [").Append(b).Append(']');
                if (d.Accept != null) sb.Append(" [ok: ").Append(d.Accept).Append(']');
                if (d.Cancel != null) sb.Append(" [cancel: ").Append(d.Cancel).Append(']');
                sb.AppendLine();
            }
            return sb.ToString().TrimEnd();
        }

        void Line(StringBuilder sb, object element, string text)
        {
            shown.Add(element);
            sb.Append(shown.Count.ToString().PadLeft(3)).Append(' ').AppendLine(text);
        }

        void Walk(StringBuilder sb, Element e, int depth)
        {
            if (e is VisualElement ve && !ve.IsVisible) return;
            switch (e)
            {
                case Label l:
                    var text = l.FormattedText?.ToString() ?? l.Text;
                    if (!string.IsNullOrEmpty(text)) Line(sb, l, "label: " + text);
                    return;
                case Entry en:
                    Line(sb, en, $"entry{Hint(en.Placeholder)}: " + (en.IsPassword ? new string('*', en.Text?.Length ?? 0) : en.Text));
                    return;
                case SearchBar s:
                    Line(sb, s, $"search{Hint(s.Placeholder)}: " + s.Text);
                    return;
                case Editor ed:
                    Line(sb, ed, $"editor{Hint(ed.Placeholder)}: " + ed.Text);
                    return;
                case Button b:
                    Line(sb, b, "button: " + b.Text + (b.IsEnabled ? "" : " (disabled)"));
                    return;
                case ImageButton ib:
                    Line(sb, ib, "button: (image)");
                    return;
                case Picker p:
                    var items = p.Items.Cast<object>().ToList();
                    if (items.Count == 0 && p.ItemsSource != null) items = p.ItemsSource.Cast<object>().Select(x => p.ItemDisplayBinding == null ? x : Display(p, x)).ToList();
                    Line(sb, p, $"picker{Hint(p.Title)}: {(p.SelectedIndex >= 0 && p.SelectedIndex < items.Count ? items[p.SelectedIndex] : "-")}  " +
                        string.Join(" ", items.Take(30).Select((x, i) => $"({i}) {x}")) + (items.Count > 30 ? $" ... {items.Count} in all" : ""));
                    return;
                case DatePicker d:
                    Line(sb, d, "date: " + d.Date.ToString("yyyy-MM-dd"));
                    return;
                case Switch sw:
                    Line(sb, sw, "switch: " + (sw.IsToggled ? "on" : "off"));
                    return;
                case CheckBox c:
                    Line(sb, c, "check: " + (c.IsChecked ? "on" : "off"));
                    return;
                case ChartView cv:
                    var entries = cv.Chart?.Entries?.Count() ?? 0;
                    if (entries == 0 && cv.Chart is CRM.Controls.MultiBarLineChart bars) entries = bars.Series.Sum(s => s.Entries.Count);
                    if (entries == 0 && cv.Chart is CRM.Controls.MultiBarStackChart stack) entries = stack.MultiBarEntries?.Sum(s => s.Count()) ?? 0;
                    Line(sb, cv, $"chart: {cv.Chart?.GetType().Name ?? "none"} ({entries} entries)");
                    return;
                case ActivityIndicator a:
                    if (a.IsRunning) Line(sb, a, "busy");
                    return;
                case Image img:
                    if (img.Source != null) Line(sb, img, "image: " + ImageText(img.Source));
                    return;
                case ListView lv:
                    ListLines(sb, lv);
                    return;
                case CollectionView col:
                    CollectionLines(sb, col);
                    return;
                case View v when Tappable(v) != null && v is not Layout:
                    Line(sb, v, "tap: " + string.Join(" | ", Texts(v)));
                    return;
            }
            if (e is View view && Tappable(view) != null)
                Line(sb, view, "tap: " + string.Join(" | ", Texts(view)));
            foreach (var child in ((IElementController)e).LogicalChildren.ToList())
                Walk(sb, child, depth + 1);
        }

        static string Hint(string h) => string.IsNullOrEmpty(h) ? "" : $" [{h}]";

        static object Display(Picker p, object item)
        {
            var probe = new Label { BindingContext = item };
            probe.SetBinding(Label.TextProperty, p.ItemDisplayBinding);
            return probe.Text;
        }

        static IEnumerable<object> Items(System.Collections.IEnumerable source) =>
            source == null ? Enumerable.Empty<object>() : source.Cast<object>();

        static IEnumerable<(int group, int index, Cell cell)> ListRows(ListView lv)
        {
            var templated = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
            if (!lv.IsGroupingEnabled)
            {
                for (int i = 0; i < templated.Count; i++)
                    yield return (0, i, templated[i]);
                yield break;
            }
            for (int g = 0; g < templated.Count; g++)
            {
                var group = templated.GetGroup(g);
                for (int i = 0; i < group.Count; i++)
                    yield return (g, i, group[i]);
            }
        }

        void ListLines(StringBuilder sb, ListView lv)
        {
            var rows = ListRows(lv).ToList();
            Line(sb, lv, $"list ({rows.Count} rows)" + (lv.IsRefreshing ? " refreshing" : ""));
            int n = shown.Count, r = 0;
            foreach (var (_, _, cell) in rows)
            {
                r++;
                var texts = cell switch
                {
                    TextCell tc => new[] { tc.Text, tc.Detail },
                    ViewCell vc when vc.View != null => Texts(vc.View).ToArray(),
                    _ => new[] { cell.BindingContext?.ToString() },
                };
                sb.Append($"    {n}.{r}: ").AppendLine(string.Join(" | ", texts.Where(t => !string.IsNullOrEmpty(t))));
            }
        }

        void CollectionLines(StringBuilder sb, CollectionView cv)
        {
            var items = Items(cv.ItemsSource).ToList();
            Line(sb, cv, $"list ({items.Count} rows)");
            int n = shown.Count, r = 0;
            foreach (var item in items)
            {
                r++;
                var view = ItemView(cv, cv.ItemTemplate, item);
                var texts = view == null ? new[] { item?.ToString() } : Texts(view).ToArray();
                sb.Append($"    {n}.{r}: ").AppendLine(string.Join(" | ", texts.Where(t => !string.IsNullOrEmpty(t))));
            }
            if (items.Count == 0 && cv.EmptyView is string empty) sb.AppendLine("    " + empty);
        }

        static View ItemView(ItemsView owner, DataTemplate template, object item)
        {
            if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, owner);
            if (template?.CreateContent() is not View view) return null;
            view.BindingContext = item;
            view.Parent = owner;
            return view;
        }

        static IEnumerable<Element> Descendants(Element e)
        {
            if (e is VisualElement v && !v.IsVisible) yield break;
            yield return e;
            foreach (var c in ((IElementController)e).LogicalChildren)
                foreach (var d in Descendants(c))
                    yield return d;
        }

        /// <summary>What an image shows: its file's name, or the size of its bytes.</summary>
        static string ImageText(ImageSource source) => source switch
        {
            FileImageSource f => Path.GetFileName(f.File),
            StreamImageSource s => Task.Run(() => ((IStreamImageSource)s).GetStreamAsync()).Result.Length + " bytes",
            UriImageSource u => u.Uri?.ToString(),
            _ => source.GetType().Name,
        };

        static IEnumerable<string> Texts(Element root) => Descendants(root)
            .Select(x => x switch
            {
                Label l => l.FormattedText?.ToString() ?? l.Text,
                Button b => b.Text,
                Entry e => e.Text,
                Image i when i.Source != null => "image: " + ImageText(i.Source),
                _ => null,
            })
            .Where(t => !string.IsNullOrEmpty(t));
    }
}
