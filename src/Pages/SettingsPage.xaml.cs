/*
 * Shows the settings screen, binds it to the injected view model, and navigates to the about page
 * on request.
 */
using KaizenMobileTimer.ViewModels;

namespace KaizenMobileTimer.Pages
{
    public partial class SettingsPage : ContentPage
    {
        public SettingsPage(SettingsViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }

        private async void OnAboutClicked(object sender, EventArgs e)
        {
            // A relative route like this pushes the page onto the current Shell navigation stack.
            await Shell.Current.GoToAsync("AboutPage");
        }
    }
}
