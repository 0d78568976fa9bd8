/*
 * Shows the campus directory as a list. Each time the page appears it shows a loading indicator
 * while it fetches the directory JSON from MobileConfig.AppLink with act=directory, but only when
 * the device reports internet access. A non-empty reply is stored under the "directory_data"
 * preference. The list is then always bound to that stored copy, so it still shows the last
 * fetched directory when the device is offline or the request fails. The toolbar handlers open the
 * account page or the system share sheet.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FenveDex.Libraries;
using FenveDex.Models;

namespace FenveDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CampusDirectory : ContentPage
    {
        HttpClient httpClient = new HttpClient();

        public CampusDirectory()
        {
            InitializeComponent();
        }

        private async void cmdMyAccount_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new MyAccount());
        }

        private async void cmdShare_Clicked(object sender, EventArgs e)
        {
            // On any platform other than Android the Uri stays empty, so only the title and text
            // are shared.
            String app_url = "";
            if (DeviceInfo.Platform.ToString() == "Android")
            {
                app_url = "https://play.google.com/store/apps/details?id=com.example.norrelor_mobile";
            }
            await Share.RequestAsync(new ShareTextRequest
            {
                Uri = app_url,
                Title = "Share NORRELOR Mobile App",
                Text = "Download the latest latest NORRELOR Mobile App and experience next generation digital campus"
            });
        }

        protected override async void OnAppearing()
        {
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                await DirectoryDataLoader();
                RefreshList();
            }
            base.OnAppearing();
        }

        protected async System.Threading.Tasks.Task DirectoryDataLoader()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    var content = await httpClient.GetStringAsync(MobileConfig.AppLink + "?act=directory");
                    // A reply of exactly "[]" counts as a failure: the stored copy is kept rather
                    // than replaced with an empty list, and the user gets an alert.
                    if (content != "[]")
                    {
                        Preferences.Set("directory_data", content);
                    }
                    else
                    {
                        await DisplayAlert(MobileConfig.AppName, "A problem occurred. Please try Again ", "OK");
                    }
                }
                catch (Exception ex)
                {
                    // Network and HTTP errors land here, and the earlier stored directory stays in
                    // place for RefreshList.
                    await DisplayAlert("General Error!  ", ex.Message ?? "", "Ok");
                }
            }
        }

        void RefreshList()
        {
            try
            {
                // If nothing has been stored yet, the "[]" default gives an empty list. Malformed
                // stored JSON throws and is reported by the alert below.
                lv_directoryList.FlowItemsSource =
                    JsonConvert.DeserializeObject<List<DirectoryModel>>(Preferences.Get("directory_data", "[]"));
            }
            catch (Exception ex)
            {
                DisplayAlert("Display Error! ", "[" + ex.Message + "Data Problem]", "Ok");
            }
        }
    }
}
