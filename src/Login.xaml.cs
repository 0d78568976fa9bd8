/*
 * Signs a user in by posting the typed user name and password as a form to the login endpoint. Any
 * response body other than "Denied" is saved as the "username" preference. That value is then used
 * to fetch and cache the student profile, and the page replaces itself with the student home view.
 * Both network methods check connectivity first and show failures as alerts instead of throwing.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;

using Xamarin.Essentials;
using System.Net.Http;
using System.Threading.Tasks;
using FenveDex.Libraries;

namespace FenveDex
{
    public partial class Login : ContentPage
    {
        /// <summary>
        /// One client instance is shared by the login post and the profile request for the page's
        /// lifetime.
        /// </summary>
        HttpClient _client = new HttpClient();

        public Login()
        {
            InitializeComponent();
        }

        protected async Task Verification()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                string uriString = "-";

                try
                {
                    uriString = MobileConfig.LoginAPILink;
                    // Empty text fields are sent as empty strings, so the form never carries null
                    // values.
                    var credentials = new FormUrlEncodedContent(new Dictionary<string, string> { { "Username", txtUserName.Text ?? "" }, { "Password", txtPassword.Text ?? "" } });
                    // A non-success status throws here and is shown by the catch alert, so only a
                    // success body reaches the comparison below.
                    var content = await (await _client.PostAsync(uriString, credentials)).EnsureSuccessStatusCode().Content.ReadAsStringAsync();

                    if (content != "Denied")
                    {
                        Preferences.Set("username", content);

                        // This must run after the preference is set, because the profile query
                        // reads "username".
                        await ProfileDataLoader();

                        await Navigation.PushAsync(new Views.StudentHome());
                        // Removing this page after the push leaves no login page beneath the
                        // student home to go back to.
                        Navigation.RemovePage(this);

                    }
                    else
                    {
                        await UserDialogs.Instance.AlertAsync("Access Denied. Please try again [" + content + "]", "OK");
                    }

                }
                catch (Exception ex)
                {
                    await UserDialogs.Instance.AlertAsync("Error!  " + ex.Message, "OK");
                }
            }
            else
            {
                await UserDialogs.Instance.AlertAsync("Internet Connection Error! Please check", "OK");
            }
        }
        protected async Task ProfileDataLoader()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                string uriString = "-";

                try
                {
                    uriString = MobileConfig.AppLink + string.Format("?act=studdata&reg={0}", Preferences.Get("username", "-"));

                    var content = await _client.GetStringAsync(uriString);

                    // An empty JSON array leaves any previously stored profile unchanged.
                    if (content != "[]")
                    {
                        Preferences.Set("userprofile_data", content);
                    }

                }
                catch (Exception ex)
                {
                    await DisplayAlert("Data Error!  ", "[" + ex.Message + "]", "Ok");
                }
            }
        }
        private async void cmdLogin_Clicked(object sender, EventArgs e)
        {
            // Disposing the loading dialog hides it when Verification completes.
            using (UserDialogs.Instance.Loading("Authenticating..."))
            {
                await Verification();
            }
        }
    }
}
