using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace FenveDex.Views {
    using Acr.UserDialogs;
    using DLToolkit.Forms.Controls;
    using FenveDex.Libraries;
    using FenveDex.Models;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Threading.Tasks;
    using System.Linq;
    using System;
    using Xamarin.Essentials;
    
    
    public partial class ResultsData : global::Xamarin.Forms.ContentPage {
        
        private HttpClient _client = new HttpClient();
        
        public ResultsData() {
            this.InitializeComponent();
            txtStudyYear.SelectedIndex = 0;
            txtSemester.SelectedIndex = 0;
        }
        
        private async void dashBoardList_FlowItemTapped(object sender, ItemTappedEventArgs e) {
            StudentResultsModel act = (StudentResultsModel)e.Item;
        }
        
        private async void cmdMyAccount_Clicked(object sender, EventArgs e) {
            await Navigation.PushAsync(new MyAccount());
        }
        
        private async void cmdShare_Clicked(object sender, EventArgs e) {
            var uri = "";
            if (DeviceInfo.Platform.ToString() == "Android")
            {
                uri = "https://play.google.com/store/apps/details?id=com.talvonia.norrelor_mobile";
            }
            await Share.RequestAsync(new ShareTextRequest
            {
                Uri = uri,
                Title = "Share NORRELOR Mobile App",
                Text = "Download the latest latest NORRELOR Mobile App and experience next generation digital campus",
            });
        }
        
        protected async override void OnAppearing() {
            using (var progressbar = UserDialogs.Instance.Loading("Loading...", null, null, true, null)) {
                await ResultsDataLoader();
                RefreshSummary();
            }
            base.OnAppearing();
        }
        
        protected async Task ResultsDataLoader() {
            if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet) {
                string link = "-";
                try {
                    link = string.Concat(MobileConfig.AppLink, string.Format("?act=studresults&reg={0}", Preferences.Get("username", "-")));
                    string json = await _client.GetStringAsync(link);
                    if ((json != "[]")) {
                        Preferences.Set("results_data", json);
                        RefreshSummary();
                    }
                    else {
                        await DisplayAlert(MobileConfig.AppName, "A problem occurred. Please try Again ", "OK");
                    }
                }
                catch (Exception _e) {
                    await DisplayAlert("General Error!  ", _e.Message, "Ok");
                }
            }
        }
        
        private void RefreshSummary() {
            try {
                var results_data = Preferences.Get("results_data", "[]");
                List<StudentResultsModel> vResults = new List<StudentResultsModel>(JsonConvert.DeserializeObject<List<StudentResultsModel>>(results_data));
                vResults = vResults.Where(c => ((c.studyyear == int.Parse(txtStudyYear.SelectedItem.ToString()))
                        && (c.semester == int.Parse(txtSemester.SelectedItem.ToString())))).ToList();
                lv_resultsList.FlowItemsSource = vResults;
                double credit_units = 0;
                lbl_gpa.Text = "***";
                for (int i = 0, cnt = vResults.Count; i < cnt; i++) {
                    credit_units += vResults[i].CreditUnits;
                    lbl_gpa.Text = vResults[i].gpa.ToString();
                }
            }
            catch (Exception _ex) {
            }
        }
        
        private void txtStudyYear_SelectedIndexChanged(object sender, EventArgs e) {
            RefreshSummary();
        }
    }
}
