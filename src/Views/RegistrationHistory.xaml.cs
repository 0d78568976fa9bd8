/*
 * Shows the signed-in user's registration history in a flow list, fetched from a remote endpoint
 * keyed by the stored username, with the raw JSON cached in preferences under "reg_data". When the
 * page appears it fetches the data, and RefreshList then deserializes the cache into the list, so
 * a failed or empty fetch still shows the last cached records. Tapping a record offers to open
 * course registration for it or to send a semester registration request, whose server reply is
 * shown as an alert. Two buttons open the account page and share an app link.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FenveDex.Libraries;
using FenveDex.Models;
using Newtonsoft.Json;

namespace FenveDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistrationHistory : ContentPage
    {
        /// <summary>
        /// One client instance serves both the history fetch and the semester registration
        /// requests.
        /// </summary>
        HttpClient _client = new HttpClient();
        public RegistrationHistory()
        {
            InitializeComponent();
        }

        private async void dashBoardList_FlowItemTapped(object sender, ItemTappedEventArgs e) 
        {

            var registration = (RegistrationModel)e.Item;
            // Cancel, or dismissing the sheet, returns a value that matches neither branch, so
            // nothing happens.
            var action = await DisplayActionSheet("Registration Options","Cancel", "" ,"Semester Registration", "Course Registration");
            if (action == "Course Registration")
            {
                await Navigation.PushAsync(new CourseRegistration(registration.acad_year,registration.semester.ToString(), registration.studyyear.ToString()));
            }
            else if (action == "Semester Registration") 
            {
                // The loading dialog is disposed when Register finishes, including after its error
                // alert.
                using (UserDialogs.Instance.Loading("Registering...", null, null, true)) 
                {
                    await Register(registration.acad_year, registration.semester.ToString());
                } 
            }
        }

        protected async System.Threading.Tasks.Task Register(string acad, string sem)
        {
            // Without internet access no request is sent and no message is shown.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    // If no username is stored, "-" is sent as reg.
                    var url = MobileConfig.AppLink + string.Format("?act=SemesterRegistration&reg={0}&acad={1}&sem={2}", Preferences.Get("username","-"), acad, sem);
                    var response = await _client.GetStringAsync(url);
                    // The server's response text is shown to the user as is.
                    UserDialogs.Instance.Alert(response, null, null);
               
                }
                catch (Exception ex)
                {
                    await DisplayAlert("General Error!  ", "A General Error Occured. Please check and try again [" + ex.Message + "]", "Ok");
                }
            }
        }

        async void cmdMyAccount_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new MyAccount());
        }

        async void cmdShare_Clicked(object sender, EventArgs e)
        {
            var appLink = "";
            // Only Android gets a store link; other platforms share the text without one.
            if (DeviceInfo.Platform.ToString() == "Android")
            {
                appLink = "https://play.google.com/store/apps/details?id=com.talvonia.norrelor_mobile";
            }

            var request = new ShareTextRequest
            {
                Uri = appLink,
                Title = "Share NORRELOR Mobile App",
                Text = "Download the latest latest NORRELOR Mobile App and experience next generation digital campus"
            };

            await Share.RequestAsync(request);
        }

        protected override async void OnAppearing()
        {
            using (UserDialogs.Instance.Loading("Loading...", null, null, true))
            {
                // The loader refreshes the list only when new data arrives, so this second call
                // also covers the offline and failed-fetch cases by showing whatever is cached.
                await RegistrationDataLoader();
                RefreshList();
            }
            base.OnAppearing();
        }

        protected async System.Threading.Tasks.Task RegistrationDataLoader() 
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    var url = MobileConfig.AppLink + string.Format("?act=reghistory&reg={0}", Preferences.Get("username", "-"));
                    var response = await _client.GetStringAsync(url);
                    // A literal "[]" reply means no records; the cache is left as it was and the
                    // user is asked to try again.
                    if (response != "[]")
                    {
                        Preferences.Set("reg_data", response);
                        RefreshList();
                    }
                    else
                    {
                        await DisplayAlert(MobileConfig.AppName, "A problem occurred. Please try Again ", "OK");
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("General Error!  ", ex.Message ?? "", "Ok");
                }
            }
        }
        void RefreshList() 
        {
            try
            {
                // With nothing cached, the default "[]" yields an empty list; a cached JSON null
                // gives a null list, which the List constructor rejects, so the catch shows an
                // alert instead.
                var currentData = JsonConvert.DeserializeObject<List<RegistrationModel>>(Preferences.Get("reg_data", "[]"));

                lv_reghistory.FlowItemsSource = new List<RegistrationModel>(currentData);
            }
            catch (Exception ex)
            {
                // The alert is not awaited, so the method returns while it is still showing.
                DisplayAlert("Display Error! ", "[" + ex.Message +  "Data Problem]", "Ok");
            }
        }
    }
}
