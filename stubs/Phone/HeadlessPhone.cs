// Stand-in for the phone: creates the real App on a headless Xamarin.Forms platform, points it
// at the college server it is given, takes typed commands, and returns the screen as text.
// Commands: type NAME TEXT, click NAME, pick NAME INDEX, tap LIST INDEX, back; while a dialog
// waits, a line is the answer to it (a button's text, or the text typed into a prompt).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using FenveDex;
using FenveDex.Libraries;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public sealed class HeadlessPhone : IDisposable
    {
        readonly PhoneContext context = new PhoneContext();
        readonly List<object> dialogs = new List<object>();
        readonly StringBuilder output = new StringBuilder();
        NavigationPage navigation;
        Page shown;

        public HeadlessPhone(string server)
        {
            var address = new Uri(server);
            MobileConfig.LoginAPILink = OnServer(MobileConfig.LoginAPILink, address);
            MobileConfig.AppLink = OnServer(MobileConfig.AppLink, address);
            MobileConfig.PhotoLink = OnServer(MobileConfig.PhotoLink, address);
            Device.PlatformServices = new PhonePlatform(context);
            DependencyService.Register<ISystemResourcesProvider, NoSystemResources>();
            Xamarin.Essentials.Screen.Show = line => output.AppendLine(line);
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => dialogs.Add(alert));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, sheet) => dialogs.Add(sheet));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, prompt) => dialogs.Add(prompt));
        }

        public Page CurrentPage => navigation.CurrentPage;

        /// <summary>Starts the app and returns its first screen.</summary>
        public string Start() => Run(() =>
        {
            var app = new App();
            navigation = (NavigationPage)app.MainPage;
            navigation.IsPlatformEnabled = true;
            navigation.Pushed += (sender, e) => Show(e.Page);
            navigation.Popped += (sender, e) => Show(navigation.CurrentPage);
            app.SendStart();
            shown = navigation.CurrentPage;
            shown.IsPlatformEnabled = true;
            navigation.SendAppearing();
        });

        /// <summary>Carries out one typed command and returns what the screen then shows.</summary>
        public string Do(string line)
        {
            if (dialogs.Count > 0)
                return Run(() => Answer(line));
            var words = line.Split(' ', 3);
            var target = words.Length > 1 ? CurrentPage.FindByName(words[1]) : null;
            int.TryParse(words.Length > 2 ? words[2] : "", out int index);
            switch (words[0])
            {
                case "type" when target is InputView input:
                    return Run(() => input.Text = words.Length > 2 ? words[2] : "");
                case "click" when target is Button button:
                    return Run(() => ((IButtonController)button).SendClicked());
                case "click" when target is ToolbarItem item:
                    return Run(() => ((IMenuItemController)item).Activate());
                case "pick" when target is Picker picker:
                    return Run(() => picker.SelectedIndex = index);
                case "tap" when target is ListView list:
                    var view = Items(list).ElementAtOrDefault(index);
                    if (view != null)
                        return Run(() => view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view));
                    break;
                case "back":
                    return Run(() => navigation.SendBackButtonPressed());
            }
            return $"(no such command or element here: {line})\n";
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
        }

        static string OnServer(string link, Uri server) =>
            new UriBuilder(link) { Scheme = server.Scheme, Host = server.Host, Port = server.Port }.Uri.ToString();

        void Show(Page page)
        {
            shown?.SendDisappearing();
            shown = page;
            page.IsPlatformEnabled = true;
            page.SendAppearing();
        }

        /// <summary>Runs the action on the phone's UI thread until the app is idle or a dialog waits, then prints.</summary>
        string Run(Action action)
        {
            output.Clear();
            context.Post(_ => action(), null);
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                while (context.RunOne(Idle ? 0 : 30000))
                {
                }
                if (!Idle)
                    throw new TimeoutException("The app was still busy after 30 s.");
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
            output.Append(dialogs.Count > 0 ? PrintDialog(dialogs[0]) : PrintScreen());
            return output.ToString();
        }

        bool Idle => !context.Busy || dialogs.Count > 0;

        void Answer(string line)
        {
            switch (dialogs[0])
            {
                case AlertArguments alert when line == alert.Accept || line == alert.Cancel:
                    dialogs.RemoveAt(0);
                    alert.SetResult(line == alert.Accept);
                    break;
                case ActionSheetArguments sheet when Buttons(sheet).Contains(line):
                    dialogs.RemoveAt(0);
                    sheet.SetResult(line);
                    break;
                case PromptArguments prompt:
                    dialogs.RemoveAt(0);
                    prompt.SetResult(line == prompt.Cancel ? null : line);
                    break;
                default:
                    output.AppendLine($"(answer with one of the dialog's buttons, not: {line})");
                    break;
            }
        }

        static IEnumerable<string> Buttons(ActionSheetArguments sheet) =>
            sheet.Buttons.Append(sheet.Destruction).Append(sheet.Cancel).Where(b => !string.IsNullOrEmpty(b));

        static string PrintDialog(object dialog) => dialog switch
        {
            AlertArguments alert => $"DIALOG {alert.Title}: {alert.Message}\n  {Bracket(new[] { alert.Accept, alert.Cancel })}\n",
            ActionSheetArguments sheet => $"DIALOG {sheet.Title}\n  {Bracket(Buttons(sheet))}\n",
            PromptArguments prompt => $"PROMPT {prompt.Title}: {prompt.Message}\n  (type the answer) {Bracket(new[] { prompt.Accept, prompt.Cancel })}\n",
            _ => ""
        };

        static string Bracket(IEnumerable<string> buttons) =>
            string.Join(" ", buttons.Where(b => !string.IsNullOrEmpty(b)).Select(b => $"[{b}]"));

        string PrintScreen()
        {
            var page = CurrentPage;
            var names = page.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Select(field => (field.Name, value: field.GetValue(page)))
                .Where(field => field.value is Element)
                .ToDictionary(field => field.value, field => field.Name, ReferenceEqualityComparer.Instance);
            var screen = new StringBuilder($"== {page.Title} ==\n");
            if (page.ToolbarItems.Count > 0)
                screen.AppendLine("toolbar: " + string.Join(" | ", page.ToolbarItems.Select(t => $"{names.GetValueOrDefault(t)} \"{t.Text}\"")));
            Print(page, screen, names);
            return screen.ToString();
        }

        static void Print(Element element, StringBuilder screen, Dictionary<object, string> names)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            var name = names.GetValueOrDefault(element);
            switch (element)
            {
                case Label label:
                    screen.AppendLine(label.Text);
                    break;
                case InputView input:
                    screen.AppendLine($"{input.GetType().Name} {name}: {input.Text}");
                    break;
                case Button button:
                    screen.AppendLine($"Button {name}: [{button.Text}]");
                    break;
                case Picker picker:
                    screen.AppendLine($"Picker {name} ({picker.Title}): {picker.SelectedItem}");
                    break;
                case WebView web:
                    screen.AppendLine($"WebView {name}: {(web.Source as UrlWebViewSource)?.Url}");
                    break;
                case ListView list:
                    screen.AppendLine($"List {name}:");
                    if (list.Header is Element header)
                        Print(header, screen, names);
                    var items = Items(list);
                    for (int i = 0; i < items.Count; i++)
                        screen.AppendLine($"  [{i}] " + string.Join(" | ", Texts(items[i])));
                    if (list.Footer is Element footer)
                        Print(footer, screen, names);
                    break;
                default:
                    foreach (var child in ((IElementController)element).LogicalChildren)
                        Print(child, screen, names);
                    break;
            }
        }

        /// <summary>The list's items: each view that takes a tap, or else each row's view.</summary>
        static List<View> Items(ListView list)
        {
            var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            return Enumerable.Range(0, cells.Count)
                .Select(i => ((ViewCell)cells[i]).View)
                .SelectMany(row => Tappable(row).DefaultIfEmpty(row))
                .ToList();
        }

        static IEnumerable<View> Tappable(View view) =>
            view.GestureRecognizers.OfType<TapGestureRecognizer>().Any()
                ? new[] { view }
                : ((IElementController)view).LogicalChildren.OfType<View>().SelectMany(Tappable);

        static IEnumerable<string> Texts(Element element) =>
            element is Label label ? new[] { label.Text } : ((IElementController)element).LogicalChildren.SelectMany(Texts);
    }
}
