using KaizenMobileTimer.ViewModels;

namespace KaizenMobileTimer.Pages;

public partial class MainPage : ContentPage
{
    private readonly TimerViewModel _viewModel;

    public MainPage(TimerViewModel viewModel)
    {
        InitializeComponent();
        _viewModel = viewModel;
        BindingContext = viewModel;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        _viewModel.Refresh();
        // Coming back from a system screen activates the window again without a new appearing.
        Window.Activated -= OnWindowActivated;
        Window.Activated += OnWindowActivated;
    }

    private void OnWindowActivated(object? sender, EventArgs e) => _viewModel.Refresh();
}
