/*
 * Binds the page to OverlayViewModel, clears its inputs on each appearance and centres the PIN
 * entry when it gains focus.
 */
using KaizenMobileTimer.ViewModels;

namespace KaizenMobileTimer.Pages;

public partial class OverlayPage : ContentPage
{
    private readonly OverlayViewModel _viewModel;
    public OverlayPage(OverlayViewModel viewModel)
    {
        InitializeComponent();
        _viewModel = viewModel;
        BindingContext = viewModel;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        _viewModel.ClearInputs();
    }

    private async void OnPinEntryFocused(object sender, FocusEventArgs e)
    {
        if (e.IsFocused)
        {
            // Runs only on focus gain, not loss, and waits 300 ms before scrolling.
            await Task.Delay(300);
            await MainScroll.ScrollToAsync(PinEntry, ScrollToPosition.Center, animated: true);
        }
    }

    /// <summary>
    /// Returning true marks the back press as handled, so the page is not popped.
    /// </summary>
    protected override bool OnBackButtonPressed() => true; // Během zámku nelze opustit
}
