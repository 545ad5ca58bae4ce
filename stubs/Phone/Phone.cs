// The phone stand-in: starts the app as the Android head does on a device, and stands in for the
// screen and touch. One command a line (see Do); after each, the phone settles and prints the
// screen. Tests drive it through Start / Do / CurrentPage / Quit.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Prism.Common;
using StandIn;
using Xamarin.Forms;

namespace PhoneStandIn
{
    /// <summary>A phone running the app. One at a time per process: Start waits for the previous phone's Quit.</summary>
    public sealed partial class Phone : IDisposable
    {
        private static readonly SemaphoreSlim _one = new SemaphoreSlim(1, 1);
        private readonly PhoneLoop _loop = new PhoneLoop();
        private readonly List<string> _shown = new List<string>();
        private bool _quit;

        /// <summary>How long the app must be idle before the screen is read, and the longest wait for it.</summary>
        public static TimeSpan Quiet { get; set; } = TimeSpan.FromMilliseconds(600);
        public static TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(20);

        public Application App { get; private set; }

        /// <summary>Exceptions the app's UI work threw (each also shown as an "error" line).</summary>
        public List<Exception> Errors { get; } = new List<Exception>();

        /// <summary>The page the user sees (the top modal page, the detail of a menu page).</summary>
        public Page CurrentPage => _loop.Invoke(() => App?.MainPage == null ? null : PageUtilities.GetCurrentPage(App.MainPage));

        /// <summary>The screen as last read (after Start or Do).</summary>
        public PhoneView View { get; private set; }

        /// <summary>
        /// Starts the app with the given data folder (RENVANO_DATA) and host map (RENVANO_HOSTS,
        /// `name=127.0.0.1:port,...`); null keeps the setting. Returns once the first screen is shown.
        /// </summary>
        public static Phone StartWith(Func<Application> createApp, string dataFolder = null, string hosts = null)
        {
            if (!_one.Wait(TimeSpan.FromMinutes(2)))
                throw new TimeoutException("another phone is still on: Quit it first (using var phone = Phone.Start(...))");
            try
            {
                if (dataFolder != null) Environment.SetEnvironmentVariable("RENVANO_DATA", dataFolder);
                if (hosts != null) Environment.SetEnvironmentVariable("RENVANO_HOSTS", hosts);
                PhoneStorage.DataFolder = null;
                PhoneStorage.Hosts = null;
                PhoneScreen.IsOnline = true;
                PhoneScreen.Clear();
                while (PhoneScreen.NextAnswer() != null) { }
                PhoneQrScanner.Reset();
                return new Phone(createApp);
            }
            catch
            {
                _one.Release();
                throw;
            }
        }

        private Phone(Func<Application> createApp)
        {
            PhoneScreen.Shown += OnShown;
            _loop.Error += e =>
            {
                Errors.Add(e);
                var inner = e is AggregateException a ? a.GetBaseException() : e;
                PhoneScreen.Show("error", $"{inner.GetType().Name}: {inner.Message}");
            };
            PhonePlatform.Init(_loop);
            PhoneDevice.Register();
            _loop.Send(_ =>
            {
                App = createApp();
                App.PropertyChanging += (s, e) => { if (e.PropertyName == nameof(Application.MainPage)) App.MainPage?.SendDisappearing(); };
                App.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Application.MainPage)) Appear(App.MainPage); };
                App.ModalPushed += (s, e) => { Below(e.Modal)?.SendDisappearing(); Appear(e.Modal); };
                App.ModalPopped += (s, e) => { e.Modal.SendDisappearing(); Below(null)?.SendAppearing(); };
            }, null);
            Settle();
            _loop.Send(_ => App.SendStart(), null);
            Settle();
            View = Read();
        }

        /// <summary>
        /// A page comes on screen. A menu page shows its detail, and its menu while that is open; a new
        /// detail replaces the old one on screen.
        /// </summary>
        private static void Appear(Page page)
        {
            if (page is FlyoutPage flyout) Follow(flyout);
            page?.SendAppearing();
        }

        private static void Follow(FlyoutPage flyout)
        {
            var shown = false;
            void Show(Page page, bool on) { if (on) page?.SendAppearing(); else page?.SendDisappearing(); }
            flyout.Appearing += (s, e) => { shown = true; Show(flyout.Detail, true); Show(flyout.Flyout, flyout.IsPresented); };
            flyout.Disappearing += (s, e) => { shown = false; Show(flyout.Detail, false); Show(flyout.Flyout, false); };
            flyout.IsPresentedChanged += (s, e) => { if (shown) Show(flyout.Flyout, flyout.IsPresented); };
            flyout.PropertyChanging += (s, e) => { if (shown && e.PropertyName == nameof(FlyoutPage.Detail)) Show(flyout.Detail, false); };
            flyout.PropertyChanged += (s, e) => { if (shown && e.PropertyName == nameof(FlyoutPage.Detail)) Show(flyout.Detail, true); };
        }

        /// <summary>The page under a modal page (or the top page when <paramref name="modal"/> is null).</summary>
        private Page Below(Page modal)
        {
            var stack = App.MainPage?.Navigation.ModalStack.Where(p => p != modal).ToList();
            return stack == null ? null : stack.Count > 0 ? stack[stack.Count - 1] : App.MainPage;
        }

        private void OnShown(string kind, string text)
        {
            lock (_shown) _shown.Add($"{kind}: {text}");
        }

        /// <summary>Waits until the app is idle; false when it was still busy at the time-out.</summary>
        public bool Settle() => _loop.Settle(Quiet, Timeout);

        private PhoneView Read() => _loop.Invoke(() => PhoneView.Read(App.MainPage == null ? null : PageUtilities.GetCurrentPage(App.MainPage)));

        /// <summary>Runs one command, lets the app settle, and returns the screen with what was shown meanwhile.</summary>
        public string Do(string command)
        {
            if (_quit) return "the phone is off\n";
            string note;
            try { note = Run(command.Trim()); }
            catch (Exception e) { note = $"could not {command}: {e.GetBaseException().Message}"; }
            if (_quit) return note ?? "bye\n";
            var busy = !Settle();
            View = Read();
            var screen = new StringBuilder(View.ToString());
            lock (_shown)
            {
                foreach (var line in _shown) screen.Append(">> ").Append(line).Append('\n');
                _shown.Clear();
            }
            if (note != null) screen.Append("!! ").Append(note).Append('\n');
            if (busy) screen.Append("!! still busy\n");
            return screen.ToString();
        }

        /// <summary>Runs the command; returns a note for the user, or null.</summary>
        private string Run(string line)
        {
            var space = line.IndexOf(' ');
            var verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (verb)
            {
                case "": case "screen": return null;
                case "tap":
                    return Tap(View.Items.FirstOrDefault(i => int.TryParse(rest, out var n) && i.Number == n)
                        ?? Match(View.Items.Where(i => i.Tap != null), rest) ?? Match(View.Items, rest), rest);
                case "row":
                    return Tap(View.Items.FirstOrDefault(i => int.TryParse(rest, out var r) && i.Row == r), line);
                case "type": return Type(rest);
                case "enter": return Enter(rest);
                case "pick": return Pick(rest);
                case "back": return Back();
                case "go": return Navigate(rest);
                case "scan": PhoneQrScanner.See(rest); return null;
                case "offline": PhoneScreen.IsOnline = false; return null;
                case "online": PhoneScreen.IsOnline = true; return null;
                case "pull": return Pull();
                case "answer": PhoneScreen.Answer(rest); return null;
                case "menu": return Menu();
                case "wait": Thread.Sleep(int.TryParse(rest, out var ms) ? ms : 1000); return null;
                case "quit": Quit(); return null;
                default:
                    return $"unknown command: {verb} (tap, type, enter, pick, row, back, go, scan, offline, online, pull, answer, menu, wait, quit)";
            }
        }

        private string OnUi(Func<string> func) => _loop.Invoke(func);

        /// <summary>The first item whose text is the given text, else the first that contains it (ignoring case).</summary>
        private static ScreenItem Match(IEnumerable<ScreenItem> items, string text)
        {
            var list = items.ToList();
            return list.FirstOrDefault(i => Words(i.Text).Equals(text, StringComparison.OrdinalIgnoreCase))
                ?? list.FirstOrDefault(i => i.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        private static string Words(string text) => text.Trim('(', ')', ' ').Replace("toolbar: ", "").Replace("tab: ", "");

        private string Tap(ScreenItem item, string what)
        {
            if (item == null) return $"nothing to tap: {what}";
            if (item.Tap == null) return $"not tappable: {item.Text}";
            _loop.Send(_ => item.Tap(), null);
            return null;
        }

        /// <summary>`type FIELD TEXT`: FIELD is a placeholder (quoted when it has spaces), x:Name or automation id.</summary>
        private string Type(string rest)
        {
            var (field, text) = SplitField(rest);
            return OnUi(() =>
            {
                var input = Field<InputView>(field);
                if (input == null) return $"no field {field}";
                input.Text = text;
                return null;
            });
        }

        /// <summary>`enter FIELD`: the keyboard's return key on the entry FIELD (raises its Completed).</summary>
        private string Enter(string rest) => OnUi(() =>
        {
            var field = SplitField(rest).field;
            var entry = Field<Entry>(field);
            if (entry == null) return $"no entry {field}";
            entry.SendCompleted();
            return null;
        });

        /// <summary>`pick FIELD ITEM`: selects the picker's item that contains ITEM.</summary>
        private string Pick(string rest)
        {
            var (field, text) = SplitField(rest);
            return OnUi(() =>
            {
                var picker = Field<Picker>(field);
                if (picker == null) return $"no picker {field}";
                var index = picker.Items.ToList().FindIndex(i => i.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
                if (index < 0) return $"no item {text} in {field}";
                picker.SelectedIndex = index;
                return null;
            });
        }

        private static (string field, string text) SplitField(string rest)
        {
            if (rest.StartsWith("\""))
            {
                var close = rest.IndexOf('"', 1);
                if (close > 0) return (rest.Substring(1, close - 1), rest.Substring(close + 1).TrimStart());
            }
            var space = rest.IndexOf(' ');
            return space < 0 ? (rest, "") : (rest.Substring(0, space), rest.Substring(space + 1));
        }

        private T Field<T>(string field) where T : VisualElement
        {
            var fields = View.Items.Select(i => i.Element).OfType<T>().ToList();
            return fields.FirstOrDefault(f => PhoneView.Name(f).Trim('"').Equals(field, StringComparison.OrdinalIgnoreCase))
                ?? fields.FirstOrDefault(f => f.StyleId == field || f.AutomationId == field)
                ?? fields.FirstOrDefault(f => PhoneView.Name(f).IndexOf(field, StringComparison.OrdinalIgnoreCase) >= 0)
                ?? (View.Page == null ? null : Xamarin.Forms.Internals.NameScope.GetNameScope(View.Page)?.FindByName(field) as T);
        }

        private FlyoutPage Flyout()
        {
            for (Element e = View.Page; e != null; e = e.Parent)
                if (e is FlyoutPage flyout) return flyout;
            return null;
        }

        /// <summary>Opens or closes the menu of a menu page.</summary>
        private string Menu() => OnUi(() =>
        {
            var flyout = Flyout();
            if (flyout == null) return "no menu here";
            flyout.IsPresented = !flyout.IsPresented;
            return null;
        });

        /// <summary>Android's back key: closes the scanner or the open menu, else goes back as the system does (nothing on the root under a menu).</summary>
        private string Back()
        {
            if (PhoneQrScanner.Cancel()) return null;
            return OnUi(() =>
            {
                var page = View.Page;
                var flyout = Flyout();
                if (flyout != null && flyout.IsPresented) { flyout.IsPresented = false; return null; }
                if (flyout != null && page.Parent is NavigationPage nav && nav.RootPage == page) return null;
                Watch(((Prism.Navigation.PageNavigationService)Prism.Navigation.Xaml.Navigation.GetNavigationService(page)).SystemGoBackAsync(), "back");
                return null;
            });
        }

        private string Navigate(string uri) => OnUi(() =>
        {
            Watch(Prism.Navigation.Xaml.Navigation.GetNavigationService(View.Page ?? App.MainPage).NavigateAsync(uri), uri);
            return null;
        });

        /// <summary>Shows a failed navigation once it ends.</summary>
        private static void Watch(Task navigation, string what) =>
            navigation.ContinueWith(t => PhoneScreen.Show("navigation", $"{what} failed: {t.Exception?.GetBaseException().Message}"),
                CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());

        /// <summary>Pull to refresh on the page's refreshing layout or list.</summary>
        private string Pull() => OnUi(() =>
        {
            foreach (var element in new[] { (Element)View.Page }.Concat(View.Page?.Descendants() ?? Enumerable.Empty<Element>()))
            {
                if (element is ListView list && list.IsPullToRefreshEnabled) { list.BeginRefresh(); return null; }
                if (element.GetType().GetProperty("RefreshCommand")?.GetValue(element) is System.Windows.Input.ICommand command)
                {
                    var parameter = element.GetType().GetProperty("RefreshCommandParameter")?.GetValue(element);
                    if (command.CanExecute(parameter)) command.Execute(parameter);
                    return null;
                }
            }
            return "nothing to pull here";
        });

        /// <summary>Closes the app (OnSleep, as when the user leaves it) and frees the phone for the next Start.</summary>
        public void Quit()
        {
            if (_quit) return;
            _quit = true;
            try
            {
                _loop.Send(_ => App?.SendSleep(), null);
                Settle();
            }
            finally
            {
                _loop.Stop();
                PhoneScreen.Shown -= OnShown;
                PhoneScreen.IsOnline = true; // code run without a phone finds the network as it is by default
                _one.Release();
            }
        }

        public void Dispose() => Quit();
    }
}
