/*
 * Shows the signed-in user's profile and offers sharing the app, changing the password and logging
 * out. When the page appears, a loading dialog stays up while ProfileDataLoader fetches the
 * profile for the stored "username" preference from AppLink and caches the JSON under
 * "userprofile_data". RefreshScreen then fills the labels from that cache, so a failed request or
 * a "[]" reply leaves the last saved profile on screen. When offline, no request is made and the
 * labels are not refreshed.
 */
using Acr.UserDialogs;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;

using FenveDex.Libraries;
using FenveDex.Models;

using static FenveDex.Libraries.MobileConfig;

namespace FenveDex.Views
{
    public partial class MyAccount : ContentPage
    {
        /// <summary>
        /// One HttpClient serves both the profile load and the password change for the life of the
        /// page.
        /// </summary>
        private readonly HttpClient _client = new HttpClient();

        public MyAccount()
        {
            InitializeComponent();
        }

        protected async override void OnAppearing()
        {
            // The dialog is disposed at the end of the using block, which hides it once the load
            // has finished.
            using (UserDialogs.Instance.Loading("Loading...", null, null, true))
            {
                await ProfileDataLoader();
            }
            base.OnAppearing();
        }

        private async void cmdShare_Clicked(object sender, EventArgs e)
        {
            string playStoreUrl = "";

            // Only Android gets a store link; on other platforms the share request carries an
            // empty Uri.
            if (DeviceInfo.Platform.ToString() == "Android")
            {
                playStoreUrl = "https://play.google.com/store/apps/details?id=com.talvonia.norrelor_mobile";
            }

            var request = new ShareTextRequest
            {
                Uri = playStoreUrl,
                Title = "Share NORRELOR Mobile App",
                Text = "Download the latest latest NORRELOR Mobile App and experience next generation digital campus",
            };
            await Share.RequestAsync(request);
        }

        private async void cmdChangePassword_Clicked(object sender, EventArgs e)
        {
            var password = await DisplayPromptAsync(AppName, "Enter your new password");
            // A cancelled prompt answers null and nothing is sent; offline, nothing is sent either.
            if (password != null && Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    var newPassword = new FormUrlEncodedContent(new Dictionary<string, string> { { "pass", password } });
                    // EnsureSuccessStatusCode throws on a non-success status, so the catch shows
                    // that error instead of a body. On success, the server's reply text is shown
                    // as it is. The reg value comes from the "username" preference, or "-" if it
                    // is unset.
                    var response = await (await _client.PostAsync(AppLink + $"?act=changepassword&reg={Preferences.Get("username", "-")}", newPassword)).EnsureSuccessStatusCode().Content.ReadAsStringAsync();
                    await DisplayAlert(AppName, response, "OK");
                }
                catch (Exception ex)
                {
                    await DisplayAlert("General Error!  ", ex.Message, "Ok");
                }
            }
        }

        private async void cmdLogout_Clicked(object sender, EventArgs e)
        {
            var answer = await UserDialogs.Instance.ConfirmAsync("You will loose all saved info. Proceed?", "Warning", "Yes", "No");
            if (answer)
            {
                // Clearing removes the stored username and the cached profile, and the process
                // then exits.
                Preferences.Clear();
                System.Environment.Exit(0);
            }
        }

        protected async Task ProfileDataLoader()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                string uriString = "-";
                try
                {
                    uriString = AppLink + $"?act=studdata&reg={Preferences.Get("username", "-")}";
                    var response = await _client.GetStringAsync(uriString);

                    // A body of exactly "[]" means no matching record, and the cached profile is
                    // kept.
                    if (response != "[]")
                    {
                        Preferences.Set("userprofile_data", response);
                    }
                    else
                    {
                        await DisplayAlert(AppName, "Permission Denied. Check and Try Again ", "OK");
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("General Error!  ", ex.Message, "Ok");
                }
                // Runs even after an error, so the labels show whatever is cached.
                RefreshScreen();
            }
        }

        private void RefreshScreen()
        {
            try
            {
                // With no cache, the default "[]" gives an empty list and the labels stay
                // unchanged. With several records, each pass overwrites the same labels, so the
                // last record's values win.
                List<StudentModel> sm = JsonConvert.DeserializeObject<List<StudentModel>>(Preferences.Get("userprofile_data", "[]"));
                foreach (var m in sm)
                {
                    txt_stud_no.Text = m.entryno;
                    txt_regno.Text = m.regno;
                    txt_name.Text = m.firstname + " " + m.othername;
                    txt_phone.Text = m.studPhone;
                    txt_email.Text = m.email;
                }
            }
            catch (Exception ex)
            {
                // Not awaited, so RefreshScreen returns before the alert is dismissed.
                DisplayAlert("Display Error! ", ex.Message + "Data Problem", "Ok");
            }
        }
    }
}
