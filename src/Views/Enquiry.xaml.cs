/*
 * Lets the user send an enquiry and share the app. The email field is prefilled from stored
 * preferences. Submit shows a loading dialog while SendEnquiry builds a GET query from the email,
 * the comment text and the stored name, then shows the server's reply text in an alert. Share
 * opens the platform share sheet.
 */
using System;
using Acr.UserDialogs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FenveDex.Libraries;
using System.Net.Http;
using System.Threading.Tasks; 


namespace FenveDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Enquiry : ContentPage
    {
        /// <summary>
        /// One client instance is reused for every enquiry sent from this page.
        /// </summary>
        HttpClient httpClient = new HttpClient();

        public Enquiry()
        {
            InitializeComponent();
            txtEmail.Text = Preferences.Get("email", "");


        }

        async void cmdMyAccount_Clicked(System.Object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new MyAccount());
        }


        async void cmdShare_Clicked(System.Object sender, System.EventArgs e)
        {
            string strLink = "";
            // Only Android gets the store link; on other platforms the share request carries an
            // empty Uri.
            if (DeviceInfo.Platform.ToString() == "Android")
            {
                strLink = "https://play.google.com/store/apps/details?id=com.talvonia.norrelor_mobile";
            }
      
            await Share.RequestAsync(new ShareTextRequest
            {
                Uri = strLink,
                Title = "Share NORRELOR Mobile App",
                Text = "Download the latest latest NORRELOR Mobile App and experience next generation digital campus"

            });

        }


        async void cmdSubmit_Clicked(System.Object sender, System.EventArgs e)
        {
            // Disposing the dialog closes it, and that happens only after SendEnquiry's awaited
            // alert has been dismissed.
            using (UserDialogs.Instance.Loading("Loading...", null, null, true, null))
            {
                await SendEnquiry();
            }
        }



        protected async Task SendEnquiry()
        {
            // Without internet access nothing is sent and no message is shown.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                string getDataUrl = "-";
                try
                {

                    // Each value is escaped so that spaces or ampersands in the comment don't
                    // break the query. Null fields become empty strings.
                    getDataUrl = MobileConfig.AppLink + $"?act=enquiry&sender_email={Uri.EscapeDataString(txtEmail.Text ?? "")}&message={Uri.EscapeDataString(txtComments.Text ?? "")}&sender_name={Uri.EscapeDataString(Preferences.Get("myname", "-") ?? "")}";
                    string getData = await httpClient.GetStringAsync(getDataUrl);
                    await DisplayAlert(MobileConfig.AppName, getData, "OK");
                }
                catch (Exception ex)
                {
                    // Any failure, such as a non-success HTTP status from GetStringAsync, is shown
                    // as its exception message.
                    await DisplayAlert("General Error!  ", ex.Message, "Ok");

                }
            }
        }
    }
}
