/*
 * Shows one student's course results and GPA for the study year and semester picked in two
 * pickers. When the page appears it fetches the results for the registration number stored under
 * the "username" preference. A non-empty reply is cached under "results_data". The cached list is
 * then filtered by both pickers' values to fill the list and the GPA label. Changing the study
 * year refilters from the cache without a new request.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
namespace FenveDex.Views {
    using Acr.UserDialogs;
    using FenveDex.Libraries;
    using FenveDex.Models;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Threading.Tasks;
    using System.Linq;
    using Xamarin.Essentials;
    
    
    public partial class ResultsData : ContentPage {
        
        private HttpClient _client = new HttpClient();
        
        public ResultsData() {
            InitializeComponent();
            // RefreshSummary parses both pickers' selected items as integers, so both pickers get
            // a selection before the first refresh. With no selection the parse throws and the
            // summary is left unchanged.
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
                // Off Android the Uri stays empty, so only the title and text are shared.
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
            using (UserDialogs.Instance.Loading("Loading...", null, null, true, null)) {
                await ResultsDataLoader();
                RefreshSummary();
            }
            base.OnAppearing();
        }
        
        protected async Task ResultsDataLoader() {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet) {
                string link = "-";
                try {
                    // The stored "username" is sent as the reg parameter; if nothing is stored,
                    // "-" is sent.
                    link = MobileConfig.AppLink + string.Format("?act=studresults&reg={0}", Preferences.Get("username", "-"));
                    string json = await _client.GetStringAsync(link);
                    if (json != "[]") {
                        Preferences.Set("results_data", json);
                        // OnAppearing calls RefreshSummary again after this loader returns, so a
                        // successful fetch refreshes the list twice.
                        RefreshSummary();
                    }
                    else {
                        await DisplayAlert(MobileConfig.AppName, "A problem occurred. Please try Again ", "OK");
                    }
                }
                catch (Exception ex) {
                    await DisplayAlert("General Error!  ", ex.Message, "Ok");
                }
            }
        }
        
        private void RefreshSummary() {
            try {
                var results_data = Preferences.Get("results_data", "[]");
                // Keeps only rows matching both pickers. For example, with the year picker on "2"
                // and the semester picker on "1", only rows with studyyear 2 and semester 1
                // remain. A parse failure, a null selection or bad JSON falls into the empty
                // catch, leaving the list and the label as they were.
                var results = JsonConvert.DeserializeObject<List<StudentResultsModel>>(results_data).Where(c => ((c.studyyear == int.Parse(txtStudyYear.SelectedItem.ToString()))
                        && (c.semester == int.Parse(txtSemester.SelectedItem.ToString())))).ToList();
                lv_resultsList.FlowItemsSource = results;
                // "***" stays when no row matches. Otherwise each row overwrites the label, so it
                // ends with the last matching row's gpa; for example, rows with gpa 3.2 then 3.5
                // leave "3.5".
                lbl_gpa.Text = "***";
                foreach (var result in results) {
                    lbl_gpa.Text = result.gpa.ToString();
                }
            }
            catch (Exception) {
            }
        }
        
        private void txtStudyYear_SelectedIndexChanged(object sender, EventArgs e) {
            RefreshSummary();
        }
    }
}
