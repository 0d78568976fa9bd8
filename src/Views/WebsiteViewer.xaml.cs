/*
 * Shows the given url in a web view, under the given page title.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenveDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebsiteViewer : ContentPage
    {
        public WebsiteViewer(string url, string title)
        {
            InitializeComponent();
            Title = title;
            webView.Source = url;
        }
    }
}
