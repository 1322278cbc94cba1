/*
 * Abstracts a permission-gated screen overlay plus a separate warning overlay given countdown and
 * auto-dismiss seconds.
 */
namespace KaizenMobileTimer.Services;

public interface IOverlayService
{
    bool CanShowOverlay { get; }
    Task RequestOverlayPermission();
    void ShowOverlay();
    void HideOverlay();
    bool IsOverlayShowing { get; }
    void ShowWarningOverlay(int remainingSeconds, int autoDismissSeconds);
    void HideWarningOverlay();
}
