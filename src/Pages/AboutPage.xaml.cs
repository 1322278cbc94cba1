using KaizenMobileTimer.ViewModels;

namespace KaizenMobileTimer.Pages;

public partial class AboutPage : ContentPage
{
    public AboutPage(AboutViewModel viewModel)
    {
        InitializeComponent();
        // AboutViewModel is transient, so each new page reads the licence state afresh.
        BindingContext = viewModel;
    }
}
