// Stand-in for the Acr.UserDialogs library, which is not served here: the members the pages
// call, each showing its dialog through the current page's own Xamarin.Forms dialogs, so the
// platform (stubs/Phone on this machine) shows it and hands back the user's answer.
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void Alert(string message, string title = null, string okText = null);
        Task AlertAsync(string message, string title = null, string okText = null);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null);
        Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons);
        IDisposable Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, object maskType = null);
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; } = new UserDialogs();

        static Page CurrentPage => Application.Current.MainPage.Navigation.NavigationStack.Last();

        public void Alert(string message, string title = null, string okText = null) => AlertAsync(message, title, okText);

        public Task AlertAsync(string message, string title = null, string okText = null) =>
            CurrentPage.DisplayAlert(title, message, okText ?? "OK");

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null) =>
            CurrentPage.DisplayAlert(title, message, okText ?? "OK", cancelText ?? "Cancel");

        public Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons) =>
            CurrentPage.DisplayActionSheet(title, cancel, destructive, buttons);

        /// <summary>Sets the current page busy until the returned object is disposed.</summary>
        public IDisposable Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, object maskType = null)
        {
            var page = CurrentPage;
            page.IsBusy = show;
            return new Busy(page);
        }

        class Busy : IDisposable
        {
            readonly Page page;
            public Busy(Page page) { this.page = page; }
            public void Dispose() => page.IsBusy = false;
        }
    }
}
