/*
 * Shows a student's registered course units for one academic year and semester, and lets the
 * student register or remove units by sending GET requests to a server address taken from
 * MobileConfig. Each server call first checks for internet access and shows an alert instead of
 * throwing when the request fails. The registered list is cached in Preferences under
 * "coursereg_data", and RefreshSummary rebinds the flow list from that cache, so the list always
 * shows whatever was last fetched. Adding a unit builds action sheet entries from the
 * available-course response and parses the course code back out of the chosen entry's text.
 */
using DLToolkit.Forms.Controls;
using System.Net.Http;
using Xamarin.Forms;
using Acr.UserDialogs;  
using Xamarin.Essentials;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using FenveDex.Libraries;
using FenveDex.Models;  

namespace FenveDex.Views
{ 
    public partial class CourseRegistration : ContentPage
    {
        /// <summary>
        /// The constructor's three arguments are stored here and sent as the acad, sem and yr query
        /// values; studyr is used only by the available-course query.
        /// </summary>
        private string acadyr = "";
        private string sems = "";
        private string studyr = ""; 

        /// <summary>
        /// One client is reused for every request this page makes.
        /// </summary>
        HttpClient _client = new HttpClient();
        /// <summary>
        /// These are the action sheet entries. The initial placeholder lacks the "[] " prefix, so
        /// choosing it registers nothing.
        /// </summary>
        String[] myCourses =  new string[] { "No Courses Available" };

        public CourseRegistration(string acad, string sem, string studyyr)
        {
            InitializeComponent(); 

            acadyr = acad;
            sems = sem;
            studyr = studyyr;
        } 

        private async void dashBoardList_FlowItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The item is cast directly, so the flow list must hold CourseRegistrationModel items,
            // which RefreshSummary guarantees.
            var course = (CourseRegistrationModel)e.Item;

            if (await UserDialogs.Instance.ConfirmAsync("Delete " + course.courseID, "Delete Confirmation", "Yes", "No"))
            {
                using (UserDialogs.Instance.Loading("Deleting..."))
                {
                    // The record's ID identifies the row to delete, not courseID. Reloading
                    // afterwards refreshes both the cache and the list.
                    await RemoveCourse(course.ID.ToString());
                    await CoursesDataLoader();
                } 
            } 
        }
         
        private async void cmdMyAccount_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new MyAccount());
        }
        async void cmdShare_Clicked(System.Object sender, System.EventArgs e)
        {
            string appLink = "";

            // Only Android gets a store link; on other platforms the share request carries an
            // empty Uri.
            if (DeviceInfo.Platform.ToString() == "Android")
            {
                appLink = "https://play.google.com/store/apps/details?id=com.example.campusapp";
            }

            await Share.RequestAsync(new ShareTextRequest {
                Uri = appLink,
                Title = "Share NORRELOR Mobile App",
                Text = "Download the latest latest NORRELOR Mobile App and experience next generation digital campus"
            });
        }

        protected override async void OnAppearing()
        {
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                await CoursesDataLoader();
                // CoursesDataLoader already refreshes after a request. This call also covers the
                // no-internet case by showing the last cached data.
                RefreshSummary();
            }
            base.OnAppearing();
        }

        async protected System.Threading.Tasks.Task CoursesDataLoader()
        {
            // Without internet nothing is fetched, and the cache keeps its previous contents.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                string url = "-";

                try
                {
                    url = MobileConfig.AppLink
                           + string.Format("?act=coursereglist&reg={0}&acad={1}&sem={2}",
                           Preferences.Get("username", "-"), acadyr, sems);
                    var content = await _client.GetStringAsync(url);

                    // The response is cached before the emptiness check, so an empty "[]" response
                    // clears the previously shown list.
                    Preferences.Set("coursereg_data", content);

                    if (content != "[]")
                    {
                        // Summary Display 
                        RefreshSummary();
                    }
                    else
                    {
                        RefreshSummary();
                        await DisplayAlert(MobileConfig.AppName, "Sorry, No course units registered", "OK");
                    }
                }
                catch (Exception ex)
                {
                    // Handle General Exception 
                    await DisplayAlert("General Error!  ", ex.Message ?? "", "Ok");
                }
            }
        }

        private void RefreshSummary()
        {
            try
            {
                // With nothing cached this falls back to "[]", which gives an empty list. Any
                // failure while parsing or binding is swallowed, and the list stays as it was.
                var myData = JsonConvert.DeserializeObject<List<CourseRegistrationModel>>(Preferences.Get("coursereg_data", "[]"));
                lv_resultsList.FlowItemsSource = new List<CourseRegistrationModel>(myData);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Changing the study year only rebinds the cached data; it does not fetch again.
        /// </summary>
        private void txtStudyYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshSummary();
        }

        private async void cmdAddNew_Clicked(object sender, EventArgs e)
        {
            using (UserDialogs.Instance.Loading("Loading Courses..."))
            {
                await AvailableCourseLoader();
            }
             
            // myCourses holds whatever the last successful load produced. After a failed load or
            // with no internet, the previous array is shown again.
            var result = await DisplayActionSheet("Course Units [Tap to Register]", "Cancel", "", myCourses);
            // Only entries built by AvailableCourseLoader start with "[] ". This check filters out
            // the placeholder and the empty destruction choice.
            if (result != "Cancel" && result != null && result.StartsWith("[] "))
            {
                using (UserDialogs.Instance.Loading("Registering Course..."))
                {
                    // The code is the text between the "[] " prefix and the first " | ". For "[]
                    // CSC101 | Intro (By X)", IndexOf returns 9, so Substring(3, 6) yields
                    // "CSC101".
                    await AddCourse(result.Substring(3, result.IndexOf(" | ") - 3));
                    await CoursesDataLoader();
                }
            }
        }


        async protected System.Threading.Tasks.Task AvailableCourseLoader()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                string url = "-";

                try
                {
                    url = MobileConfig.AppLink
                           + string.Format("?act=availablecourselist&reg={0}&acad={1}&sem={2}&yr={3}",
                           Preferences.Get("username", "-"), acadyr, sems, studyr);
                    var content = await _client.GetStringAsync(url);

                    if (content != "[]")
                    {
                        // The response is cached and then read straight back; the entries are
                        // built from the parsed TimetableModel items.
                        Preferences.Set("availablecourse_data", content);

                        var myData = JsonConvert.DeserializeObject<List<TimetableModel>>(Preferences.Get("availablecourse_data", "[]"));

                        int scount = myData.Count;
                        List<string> tempStr = new List<string>();

                        for (int x = 0; x < scount; x++)
                        {
                            // This builds the "[] code | name (By lecturer)" format that
                            // cmdAddNew_Clicked parses, so a course code containing " | " would be
                            // cut short.
                            tempStr.Add("[] " + myData[x].courseID + " | " + myData[x].course_name + " (By " + myData[x].emp_name + ")");
                        }
                        myCourses = tempStr.ToArray();
                    }
                    else
                    {
                        // An empty response resets the entries to the placeholder, so courses from
                        // an earlier load are no longer offered.
                        myCourses = new string[] { "No Courses Available" };
                    }
                }
                catch (Exception)
                {
                    await DisplayAlert("General Error!  ", "A General Error Occured. Please check and try again", "Ok");
                }
            }
        }

        async protected System.Threading.Tasks.Task AddCourse(string code)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                string url = "-";

                try
                {
                    url = MobileConfig.AppLink + string.Format("?act=addcourse&reg={0}&acad={1}&sem={2}&stat=REGULAR&courseID={3}",
                           Preferences.Get("username", "-"), acadyr, sems, code);
                    var content = await _client.GetStringAsync(url);
                    // The server's response body is shown verbatim as the outcome; its content is
                    // not checked.
                    UserDialogs.Instance.Alert(content);
                }
                catch (Exception)
                {
                    await DisplayAlert("General Error!  ", "A General Error Occured. Please check and try again", "Ok");
                }
            }
        }

        async protected System.Threading.Tasks.Task RemoveCourse(string ID)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                string url = "-";

                try
                {
                    // Only the record ID is sent; no username or session values go with the
                    // removal.
                    url = MobileConfig.AppLink + string.Format("?act=removecourse&id={0}", ID);
                    var content = await _client.GetStringAsync(url);
                    UserDialogs.Instance.Alert(content);
                }
                catch (Exception)
                {
                    await DisplayAlert("General Error!  ", "A General Error Occured. Please check and try again", "Ok");
                }
            }
        }
    }

}
