using Xamarin.Forms;

namespace FenveDex
{
    public class App : Application
    {
        public App()
        {
            // Login pushes StudentHome and removes itself, so it starts inside a NavigationPage.
            MainPage = new NavigationPage(new Login());
        }
    }
}
