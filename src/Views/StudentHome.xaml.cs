/*
 * Drives a student's home page: it shows a fixed menu grid, fills the header from profile JSON
 * cached in Preferences, and shows study figures fetched from the server. When the page appears,
 * SummaryDataLoader fetches the figures if the device is online and caches the raw response under
 * "summary_data". RefreshSummary and RefreshScreen then read the cached JSON back into the labels,
 * so the last cached values still show when offline. RefreshScreen also writes regno, email and
 * myname back into Preferences. Menu taps and buttons push other pages onto the navigation stack.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using FenveDex.Libraries;
using FenveDex.Models;

namespace FenveDex.Views
{
    public partial class StudentHome : ContentPage
    {
        /// <summary>
        /// One client per page instance, reused for every summary fetch.
        /// </summary>
        private readonly HttpClient _client = new HttpClient();
        public StudentHome()
        {
            // Creates the named controls that LoadInfoMenu and the refresh methods write to, so it
            // must run first.
            InitializeComponent();
            LoadInfoMenu();
        }

        private void RefreshScreen()
        {
            try
            {
                // The "[]" default deserializes to an empty list, so a missing profile leaves the
                // header untouched.
                var data_list = Preferences.Get("userprofile_data", "[]");
                foreach (var studentData in JsonConvert.DeserializeObject<List<StudentModel>>(data_list))
                {
                    // Every entry overwrites the same labels, so with several entries the last one
                    // wins; "ada" and "obi" show as "ADA OBI".
                    txt_myname.Text = (studentData.firstname + " " + studentData.othername).ToUpper();
                    img_photo.Source = MobileConfig.PhotoLink + studentData.photofile;
                    Preferences.Set("regno", studentData.regno);
                    Preferences.Set("email", studentData.email);
                    Preferences.Set("myname", (studentData.firstname + " " + studentData.othername).ToUpper());
                }
            }
            catch (Exception dataloaderr)
            {
                // Not awaited; the exception text is followed directly by "Data Problem" with no
                // separator.
                DisplayAlert("Display Error! ", dataloaderr.Message + "Data Problem", "Ok");
            }
        }

        private void LoadInfoMenu()
        {
            try
            {
                var itemslist = new List<MenuItemModel>
                {
                    new MenuItemModel("academics.png", "ACADEMICS", "Results, Registration, Statements"),
                    new MenuItemModel("finance.png", "FINANCE", "Payments, Balances, Statements"),
                    new MenuItemModel("complaint.png", "ENQUIRIES", "Send Enquiries to Registrar"),
                    new MenuItemModel("directory.png", "BRAVIVIA DIRECTORY", "Staff and Student Contacts")
                };
                dashBoardList.FlowItemsSource = itemslist;
                // Fills the header at construction, before OnAppearing refreshes it again.
                RefreshScreen();
            }
            catch (Exception)
            {
            }

        }

        private async void dashBoardList_FlowItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = (MenuItemModel) e.Item;
            // Dispatch matches substrings of the menu labels built in LoadInfoMenu, so renaming a
            // label there changes which page opens. "BRAVIVIA DIRECTORY" reaches the campus
            // directory only through "DIRECTORY".
            if (item.menu_label.Contains("ACADEMICS"))
            {
                await Navigation.PushAsync(new AcademicsCentre());
            }
            else if (item.menu_label.Contains("ENQUIRIES"))
            {
                await Navigation.PushAsync(new Enquiry());
            }
            else if (item.menu_label.Contains("DIRECTORY"))
            {
                await Navigation.PushAsync(new CampusDirectory());
            }
            else if (item.menu_label.Contains("FINANCE"))
            {
                // The result is the tapped button's text; "Cancel" or any other value pushes
                // nothing.
                string action = await DisplayActionSheet("Finance Options", "Cancel", "", "View Statement",
                    "Make Payment");
                if (action == "View Statement")
                {
                    await Navigation.PushAsync(new FeesLedger());
                }
                else if (action == "Make Payment")
                {
                    await Navigation.PushAsync(new CardPayment());
                }
            }

        }

        private async void cmdMyAccount_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new MyAccount());
        }

        private async void cmdShare_Clicked(object sender, EventArgs e)
        {
            string link = "";
            // On any platform other than Android the link stays empty, so only the title and text
            // are shared.
            if (DeviceInfo.Platform.ToString() == "Android")
            {
                link = "https://play.google.com/store/apps/details?id=com.example.norrelor_mobile";
            }

            await Share.RequestAsync(new ShareTextRequest
            {
                Uri = link,
                Title = "Share NORRELOR Mobile App",
                Text = "Download the latest latest NORRELOR Mobile App and experience next generation digital campus"
            });
        }

        protected override async void OnAppearing()
        {

            // Disposing the handle at the end of the block hides the loading dialog after the
            // fetch and both refreshes.
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                await SummaryDataLoader();
                // Runs even when offline or when the fetch failed, so the last cached summary is
                // shown.
                RefreshSummary();
                RefreshScreen();

            }

            base.OnAppearing();
        }
        protected async System.Threading.Tasks.Task SummaryDataLoader()
        {
            // With no internet access, nothing is fetched and no alert is shown.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var url_resource = "-";
                try
                {
                    // The reg parameter comes from the "username" preference, not "regno", and
                    // falls back to "-" when it is unset.
                    url_resource = MobileConfig.AppLink +
                                   string.Format("?act=summarydata&reg={0}", Preferences.Get("username", "-"));
                    var content = await _client.GetStringAsync(url_resource);

                    // Only a literal "[]" counts as no data. Any other body is cached unchecked,
                    // so malformed JSON surfaces later in RefreshSummary's catch.
                    if (content != "[]")
                    {
                        Preferences.Set("summary_data", content);
                        RefreshSummary();
                    }
                    else
                    {
                        await DisplayAlert(MobileConfig.AppName, "A problem occurred. Please try Again ", "OK");
                    }
                }
                catch (Exception generalerr)
                {
                    // HTTP and network failures from GetStringAsync end up here.
                    await DisplayAlert("General Error!  ", generalerr.Message ?? "",
                        "Ok");
                }
            }
        }

        private void RefreshSummary()
        {
            try
            {
                var data_list = Preferences.Get("summary_data", "[]");
                // As in RefreshScreen, the last entry's values stay on screen.
                foreach (var studyData in JsonConvert.DeserializeObject<List<SummaryDataModel>>(data_list))
                {
                    txt_summary.Text = studyData.study_summary;
                    txtbalance.Text = studyData.bal;
                    // cgpa is converted with ToString, unlike the other fields, which are assigned
                    // directly.
                    txt_cgpa.Text = studyData.cgpa.ToString();
                    txt_registration.Text = studyData.regstatus;
                }
            }
            catch (Exception dataloaderr)
            {
                DisplayAlert("Display Error! ", dataloaderr.Message + "Data Problem", "Ok");
            }
        }
    }
}
