/*
 * Shows a grid of academic menu tiles and sends each tap to an in-app page, the system browser or
 * an in-app web viewer, depending on text found in the tile's label. The constructor builds the
 * XAML components first and then fills the grid. Two buttons open the account page and share an
 * install link for the app.
 */
using Acr.UserDialogs;
using DLToolkit.Forms.Controls;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FenveDex.Models;

namespace FenveDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AcademicsCentre : ContentPage
    {
        public AcademicsCentre()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because dashBoardList is created there.
            LoadInfoMenu();
        }

        private void LoadInfoMenu()
        {
            try
            {
                // The second argument is the label that the tap handler matches on, and the third
                // is the subtitle; any exception here is swallowed, which leaves the grid empty.
                dashBoardList.FlowItemsSource = new List<MenuItemModel>{
                new MenuItemModel("register.png","REGISTRATION","Registration Info"),
                    new MenuItemModel("results.png","RESULTS","Exams and Coursework"),
                    new MenuItemModel("complaint.png","ENQUIRIES","Academic Complaints"),
                    new MenuItemModel("timetables.png","TIMETABLES","Class and Exams"),
                    new MenuItemModel("results.png","WEBMAIL","University Email"),
                    new MenuItemModel("learning.png","E-LEARNING","E-Learning login, Learning Resources"),
                    new MenuItemModel("learning.png","DIGITAL LIB","Digital Library, E-Books and Catalog"),
                    new MenuItemModel("timetables.png","ACADEMIC CALENDA","Communciations and Dates"),
                };
            }
            catch (Exception)
            {
            }
        }


        private async void dashBoardList_FlowItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = (MenuItemModel)e.Item;
            // Labels are tested with Contains in this order and the first match wins; for example,
            // "DIGITAL LIB" matches "DIGITAL", and "TIMETABLES" matches no branch.
            if (item.menu_label.Contains("RESULTS"))
            {
                await Navigation.PushAsync(new ResultsData());
            }
            else if (item.menu_label.Contains("REGISTRATION"))
            {
                await Navigation.PushAsync(new RegistrationHistory());
            }
            else if (item.menu_label.Contains("ENQUIRIES"))
            {
                await Navigation.PushAsync(new Enquiry());
            }
            else if (item.menu_label.Contains("E-LEARNING"))
            {
                // Launcher opens the address outside the app, while the WebsiteViewer branches
                // push a page onto this page's navigation stack.
                await Launcher.OpenAsync(new Uri("https://elearning.university.example"));
            }
            else if (item.menu_label.Contains("DIGITAL"))
            {
                await Launcher.OpenAsync(new Uri("https://lib.university.example"));

            }
            else if (item.menu_label.Contains("CALENDA"))
            {
                // Matches the label "ACADEMIC CALENDA", which is spelled the same way in
                // LoadInfoMenu.
                await Navigation.PushAsync(new WebsiteViewer("https://university.example/academic-calender/", "Academic Calenda"));
            }
            else if (item.menu_label.Contains("WEBMAIL"))
            {
                await Navigation.PushAsync(new WebsiteViewer("https://webmail.university.example", "Webmail"));
            }
            else
            {
                // Reached for "TIMETABLES" and for any label that matches none of the branches
                // above.
                UserDialogs.Instance.Alert("Coming Soon");
            }
        }

        private async void cmdMyAccount_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new MyAccount());
        }

        private async void cmdShare_Clicked(object sender, EventArgs e)
        {
            // Stays empty on any platform other than Android, so the share then carries only the
            // title and text.
            var appLink = "";
            if (DeviceInfo.Platform.ToString() == "Android")
            {
                appLink = "https://play.google.com/store/apps/details?id=com.example.campus_mobile";
            }

            await Share.RequestAsync(new ShareTextRequest
            {
                Uri = appLink,
                Title = "Share NORRELOR Mobile App",
                Text = "Download the latest latest NORRELOR Mobile App and experience next generation digital campus"
            });
        }
    }
}
