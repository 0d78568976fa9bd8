/*
 * Runs a fee payment page. The constructor fills a default comment and currency, and three click
 * handlers act on it: one opens the account page, one shares an app link, and one sends payments
 * to a mobile money web page chosen from an action sheet. Submit only acts when the chosen
 * currency text contains UGX.
 */
using System;
using Xamarin.Essentials;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenveDex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CardPayment : ContentPage
	{
		public CardPayment()
		{
			InitializeComponent();
			txtComments.Text = "Fees Payment";
			// Preselects the third currency entry, which submit later checks for UGX.
			txtCurrency.SelectedIndex = 2;
		}
		async void cmdMyAccount_Clicked(object sender, EventArgs e)
		{
			await Navigation.PushAsync(new MyAccount());
		}

		async void cmdShare_Clicked(object sender, EventArgs e)
		{
			string sent = "";
			// Only Android gets a store link; other platforms share an empty Uri.
			if (DeviceInfo.Platform.ToString() == "Android") {
				sent = "https://play.google.com/store/apps/details?id=com.talvonia.norrelor_mobile";
			}
			await Share.RequestAsync(new ShareTextRequest
			{
				Uri=sent,
				Title = "Share NORRELOR Mobile App",
				Text = "Download the latest latest NORRELOR Mobile App and experience next generation digital campus"
			});
		}
		async void cmdSubmit_Clicked(object sender, EventArgs e)
		{
			// Contains matches any entry whose text includes UGX, and other currencies do nothing.
			if(txtCurrency.SelectedItem.ToString().Contains("UGX"))
			{
				// Cancel or dismissal matches neither branch below, so no page opens.
				var mobilemoney = await UserDialogs.Instance.ActionSheetAsync("Mobile Money", "Cancel", null, null,"MTN Mobile money","Airtel Money");
				if(mobilemoney=="MTN Mobile money")
				{
					await Navigation.PushAsync(new WebsiteViewer("https://www.schoolpay.co.ug/payfees/default/get-student?chn=3", "SchoolPay MTN"));

				}else if(mobilemoney=="Airtel Money")
				{
					await Navigation.PushAsync(new WebsiteViewer("https://www.schoolpay.co.ug/payfees/default/get-student?chn=2", "SchoolPay AIRTEL"));

				}
			}
		}
	}
}
