/*
 * Shows a student's fees ledger. Each time the page appears, it fetches ledger JSON for the stored
 * username, caches it in preferences under fees_data, and binds the cached list to the list view.
 * RefreshList reads only from preferences, so without internet the previously cached data is still
 * shown. The last entry's curr_balance fills the balance label.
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
    public partial class FeesLedger : ContentPage
    {
        /// <summary>
        /// One client per page instance, reused for every fetch.
        /// </summary>
        HttpClient httpClient = new HttpClient();

        public FeesLedger()
        {
            InitializeComponent();
        }

        private async void cmdMyAccount_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new MyAccount());
        }

        private async void cmdShare_Clicked(object sender, EventArgs e)
        {
            String app_url = "";
            // On other platforms app_url stays empty.
            if (DeviceInfo.Platform.ToString()== "Android")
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
            // The loading dialog is disposed, and so hidden, when the using block ends, after both
            // the fetch and the refresh.
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                await FeesDataLoader();
                // Runs even when FeesDataLoader skipped the fetch for lack of internet, so cached
                // data still appears.
                RefreshList();
            }
            base.OnAppearing();
        }

        protected async System.Threading.Tasks.Task FeesDataLoader()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                String MyURI = "-";
                try
                {
                    MyURI = MobileConfig.AppLink + string.Format("?act=feesledger&reg={0}",Preferences.Get("username", "-"));

                    var content = await httpClient.GetStringAsync(MyURI);
                    // A response that is exactly an empty JSON array counts as failure and leaves
                    // the old cache in place.
                    if (content != "[]")
                    {
                        Preferences.Set("fees_data", content);
                        RefreshList();
                    }
                    else
                    {
                        await DisplayAlert(MobileConfig.AppName, "A problem occurred. Please try Again ", "OK");
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("General Error!  ", ex.Message  ?? "", "Ok");
                }
            }
        }

        void RefreshList()
        {
            try
            {
                List<StudentLedgerModel> modelList = new List<StudentLedgerModel>(
                    JsonConvert.DeserializeObject<List<StudentLedgerModel>>(Preferences.Get("fees_data", "[]"))
                );
                lv_resultsList.FlowItemsSource = modelList;
                // Index of the last entry, or -1 for an empty list; for example, 3 entries give 2,
                // and that entry's balance is shown as the current one.
                int listCount = modelList.Count - 1;
                if (listCount >= 0)
                {
                    lbl_balance.Text = modelList[listCount].curr_balance;
                }
            }
            catch (Exception ex)
            {
                // Not awaited, since this method is synchronous; malformed cached JSON lands here.
                DisplayAlert("Display Error! ", "[" + ex.Message + "Data Problem]", "Ok");
            }

        }

    }
}
