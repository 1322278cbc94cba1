/*
 * Puts a full-screen "time is up" lock over other apps when a timer ends, and shows a smaller
 * warning card before that, both as application-overlay windows added straight to the system
 * window manager. ShowOverlay takes a screen wake lock, may start a half-second loop that holds
 * music volume at zero, and then builds and adds the lock view on the main thread. The view's
 * UNLOCK button checks the PIN, restores volume, resets the timer service and calls HideOverlay,
 * which undoes all three. The _isShowing flag is shared by these paths: it stops repeat shows,
 * blocks warnings while locked, and ends the mute loop. Without overlay permission it navigates to
 * an in-app page instead.
 */
using KaizenMobileTimer.Services;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Microsoft.Extensions.DependencyInjection;
using GravityFlags = Android.Views.GravityFlags;
using WindowManagerTypes = Android.Views.WindowManagerTypes;
using WindowManagerFlags = Android.Views.WindowManagerFlags;
using Orientation = Android.Widget.Orientation;
using TextAlignment = Android.Views.TextAlignment;
using ScrollView = Android.Widget.ScrollView;
using Button = Android.Widget.Button;

namespace KaizenMobileTimer.Platforms.Android.Services
{
    /// <summary>
    /// Implements IOverlayService on Android; the two injected services are used only by the lock
    /// view's UNLOCK handler.
    /// </summary>
    public class AndroidOverlayService : IOverlayService
    {
        private readonly IPinService _pinService;
        private readonly ITimerService _timerService;
        /// <summary>
        /// Cached by ShowOverlay so HideOverlay removes the view from the same window manager that
        /// added it.
        /// </summary>
        private global::Android.Views.IWindowManager? _windowManager;
        private global::Android.Views.View? _overlayView;
        /// <summary>
        /// Set to true only on the main thread after AddView succeeds, and back to false after
        /// removal. ShowOverlay's guard, ShowWarningOverlay and the mute loop all read it.
        /// </summary>
        private bool _isShowing;
        /// <summary>
        /// The warning card has its own view and flag, so it is shown and hidden separately from
        /// the lock overlay.
        /// </summary>
        private global::Android.Views.View? _warningView;
        private bool _warningShowing;
        /// <summary>
        /// A new handler is created for each warning; HideWarningOverlay clears its queue so a
        /// pending auto-dismiss does not fire later.
        /// </summary>
        private global::Android.OS.Handler? _warningHandler;
        /// <summary>
        /// Held only while the lock overlay is up; it is acquired with a timeout, so the system
        /// also releases it by itself.
        /// </summary>
        private global::Android.OS.PowerManager.WakeLock? _wakeLock;
        /// <summary>
        /// The runnable reposts itself, so both the handler and the runnable must be kept to cancel
        /// the loop.
        /// </summary>
        private global::Android.OS.Handler? _muteEnforcerHandler;
        private Java.Lang.Runnable? _muteEnforcerRunnable;

        public bool IsOverlayShowing => _isShowing;
        /// <summary>
        /// Reads the system setting on every access, so it reflects a grant made after the service
        /// was created.
        /// </summary>
        public bool CanShowOverlay => global::Android.Provider.Settings.CanDrawOverlays(global::Android.App.Application.Context);

        public AndroidOverlayService(IPinService pinService, ITimerService timerService)
        {
            _pinService = pinService;
            _timerService = timerService;
        }

        /// <summary>
        /// Opens the per-package "draw over other apps" settings screen only when permission is
        /// missing. It returns at once and does not wait for the user's choice. NewTask is needed
        /// because it starts from the application context, not from an activity.
        /// </summary>
        public Task RequestOverlayPermission()
        {
            var context = global::Android.App.Application.Context;
            if (!global::Android.Provider.Settings.CanDrawOverlays(context))
            {
                var intent = new global::Android.Content.Intent(
                    global::Android.Provider.Settings.ActionManageOverlayPermission,
                    global::Android.Net.Uri.Parse($"package:{context.PackageName}"));
                intent.AddFlags(global::Android.Content.ActivityFlags.NewTask);
                context.StartActivity(intent);
            }
            return Task.CompletedTask;
        }

        public void ShowOverlay()
        {
            // A second call while the lock is up does nothing, so no second view, wake lock or
            // mute loop is created.
            if (_isShowing) return;

            // ScreenBright with AcquireCausesWakeup turns the screen on and keeps it bright. The
            // 600000 ms timeout (10 minutes) releases the lock even if HideOverlay never runs.
            // Failures are ignored so the overlay is still shown.
            try { var pm = (global::Android.OS.PowerManager?)global::Android.App.Application.Context.GetSystemService(Context.PowerService); _wakeLock = pm?.NewWakeLock(global::Android.OS.WakeLockFlags.ScreenBright | global::Android.OS.WakeLockFlags.AcquireCausesWakeup, "KaizenTimer:Overlay"); _wakeLock?.Acquire(600000); } catch { }
            // The loop starts before the view is added, but its first tick comes 500 ms later. If
            // _isShowing is still false then, the loop ends without muting.
            if (OverlayForegroundService.MuteOnFinish) StartMuteEnforcer();

            // Window and view calls must run on the UI thread. Because of this, _isShowing becomes
            // true some time after ShowOverlay returns.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    var context = global::Android.App.Application.Context;

                    // The permission is checked again inside the posted action. On this path
                    // _isShowing stays false, so the mute loop stops at its first tick while the
                    // wake lock stays held.
                    if (!global::Android.Provider.Settings.CanDrawOverlays(context))
                    {
                        Shell.Current.GoToAsync("OverlayPage");
                        return;
                    }

                    // GetSystemService returns a Java object, so JavaCast is needed to reach the
                    // IWindowManager interface.
                    _windowManager = context.GetSystemService(Context.WindowService)?.JavaCast<global::Android.Views.IWindowManager>();
                    if (_windowManager == null) return;
                    _overlayView = CreateOverlayView(context);
                    // The window fills the screen as an ApplicationOverlay, so it draws above
                    // other apps. NotFocusable is left out so the window can take focus and the
                    // PIN field can raise the keyboard.
                    var layoutParams = new WindowManagerLayoutParams(
                        WindowManagerLayoutParams.MatchParent,
                        WindowManagerLayoutParams.MatchParent,
                        WindowManagerTypes.ApplicationOverlay,
                        WindowManagerFlags.NotTouchModal |
                        WindowManagerFlags.LayoutInScreen,
                        Format.Translucent);

                    layoutParams.Gravity = GravityFlags.Center;
                    // AdjustResize shrinks the window when the keyboard opens, so the ScrollView
                    // root can scroll the PIN row into view.
                    layoutParams.SoftInputMode = SoftInput.AdjustResize;
                    _windowManager.AddView(_overlayView, layoutParams);
                    // This is reached only if AddView did not throw, so HideOverlay only tries to
                    // remove a view that was really added.
                    _isShowing = true;
                }
                catch (Exception)
                {
                    // Overlay permission denied — fallback to in-app overlay
                    Shell.Current.GoToAsync("OverlayPage");
                }
            });
        }

        /// <summary>
        /// The wake lock and mute loop are cleared at once on the calling thread. The view removal
        /// is posted to the main thread, after any pending show action.
        /// </summary>
        public void HideOverlay()
        {
            // The IsHeld check avoids releasing a lock that has already timed out after 10
            // minutes; any other error is ignored.
            try { if (_wakeLock?.IsHeld == true) _wakeLock.Release(); } catch { }
            _wakeLock = null;
            StopMuteEnforcer();
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // If the show action has not run or fell back to the in-app page, nothing is
                // removed. A failed RemoveView still resets the state so a later ShowOverlay can
                // run.
                if (_overlayView != null && _windowManager != null && _isShowing)
                {
                    try { _windowManager.RemoveView(_overlayView); } catch { }
                    _overlayView = null;
                    _isShowing = false;
                }
            });
        }

        /// <summary>
        /// Builds the lock view tree: a ScrollView holds a padded wrapper, which holds a white
        /// rounded card. The card contains the icon, title, message, divider, PIN labels, the PIN
        /// row, an error label and a note at the bottom.
        /// </summary>
        private global::Android.Views.View CreateOverlayView(global::Android.Content.Context context)
        {
            // Root — scrollable to push buttons above keyboard
            var root = new ScrollView(context)
            {
                LayoutParameters = new global::Android.Views.ViewGroup.LayoutParams(
                    global::Android.Views.ViewGroup.LayoutParams.MatchParent,
                    global::Android.Views.ViewGroup.LayoutParams.MatchParent)
            };
            // An alpha of 230 of 255 makes the dark purple backdrop about 90 % opaque, so the app
            // behind shows through only faintly.
            root.SetBackgroundColor(global::Android.Graphics.Color.Argb(230, 20, 0, 50));

            var wrapper = new LinearLayout(context)
            {
                Orientation = Orientation.Vertical,
                LayoutParameters = new global::Android.Views.ViewGroup.LayoutParams(
                    global::Android.Views.ViewGroup.LayoutParams.MatchParent,
                    global::Android.Views.ViewGroup.LayoutParams.WrapContent)
            };
            wrapper.SetGravity(global::Android.Views.GravityFlags.Center);
            // All sizes are given in dp and converted to pixels with Dp, so they scale with screen
            // density.
            wrapper.SetPadding(Dp(context, 24), Dp(context, 60), Dp(context, 24), Dp(context, 60));

            var card = new LinearLayout(context)
            {
                Orientation = Orientation.Vertical,
                LayoutParameters = new LinearLayout.LayoutParams(
                    LinearLayout.LayoutParams.MatchParent,
                    LinearLayout.LayoutParams.WrapContent)
            };
            var cardBg = new GradientDrawable();
            cardBg.SetColor(global::Android.Graphics.Color.White);
            cardBg.SetCornerRadius(Dp(context, 24));
            card.Background = cardBg;
            card.SetPadding(Dp(context, 28), Dp(context, 36), Dp(context, 28), Dp(context, 36));

            var icon = new TextView(context)
            {
                Text = "⏰",
                TextSize = 48,
                TextAlignment = TextAlignment.Center,
                LayoutParameters = new LinearLayout.LayoutParams(
                    LinearLayout.LayoutParams.MatchParent,
                    LinearLayout.LayoutParams.WrapContent)
            };
            icon.Gravity = GravityFlags.Center;
            card.AddView(icon);

            card.AddView(CreateLabel(context, "TIME IS UP!", 24f, global::Android.Graphics.Color.Rgb(204, 0, 0), true, GravityFlags.Center));

            var msg = CreateLabel(context, "Screen time has ended.\nTime to put the phone down and do something fun offline!",
                14f, global::Android.Graphics.Color.Rgb(102, 102, 102), false, GravityFlags.Center);
            msg.SetPadding(Dp(context, 8), Dp(context, 10), Dp(context, 8), Dp(context, 8));
            card.AddView(msg);

            card.AddView(CreateDivider(context));

            card.AddView(CreateLabel(context, "🔓 Parent PIN — Unlock & Return",
                14f, global::Android.Graphics.Color.Rgb(68, 68, 68), true, GravityFlags.Left));
            card.AddView(CreateLabel(context, "Enter PIN to dismiss and set a new timer",
                12f, global::Android.Graphics.Color.Rgb(153, 153, 153), false, GravityFlags.Left));

            var pinInput = CreatePinInput(context);
            // The error label starts empty but is added under the PIN row now, so the failure
            // message appears in place without changing the layout.
            var pinError = CreateLabel(context, "", 12f, global::Android.Graphics.Color.Rgb(255, 68, 68), true, GravityFlags.Left);

            // The scroll offset is measured only on focus, because the view's positions are known
            // only after layout.
            pinInput.FocusChange += (s, e) =>
            {
                if (e.HasFocus)
                {
                    // Delay lets keyboard fully appear before scrolling
                    pinInput.PostDelayed(() =>
                    {
                        // Scrolls 200 dp past the input (its row's and card's offsets added, as Bottom
                        // is relative to the row) so the UNLOCK button is not hidden by the keyboard.
                        root.SmoothScrollTo(0, card.Top + ((global::Android.Views.View)pinInput.Parent!).Top + pinInput.Bottom + Dp(context, 200));
                    }, 300);
                }
            };

            // The button, the focus handler and the mute loop all run on the main looper. So no
            // mute tick can run between RestoreVolume and the StopMuteEnforcer inside HideOverlay.
            var pinRow = CreatePinRow(context, pinInput, "UNLOCK", global::Android.Graphics.Color.Rgb(81, 43, 212), () =>
            {
                // A null Text is passed as an empty string, so ValidatePin always gets a non-null
                // value.
                if (_pinService.ValidatePin(pinInput.Text ?? ""))
                {
                    OverlayForegroundService.RestoreVolume();
                    // The timer is reset before the overlay is hidden, so the timer state is
                    // already cleared when the view goes away.
                    _timerService.Reset();
                    HideOverlay();
                    // The view model comes from the MAUI service container; if it is not
                    // registered, the null-conditional calls skip the reset.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        IPlatformApplication.Current?.Services.GetService<ViewModels.TimerViewModel>()?.ResetToSetup();
                    });
                }
                else
                {
                    pinError.Text = "Incorrect PIN. Try again.";
                    // The field is cleared after a wrong PIN so the next four digits can be typed
                    // without deleting the old ones first.
                    pinInput.Text = "";
                }
            });

            card.AddView(pinRow);
            card.AddView(pinError);

            var forgotMsg = CreateLabel(context,
                "Forgot PIN? Go to phone Settings > Apps > Kaizen Timer > Clear Data to reset.",
                10f, global::Android.Graphics.Color.Rgb(187, 187, 187), false, GravityFlags.Center);
            forgotMsg.SetPadding(0, Dp(context, 16), 0, 0);
            card.AddView(forgotMsg);

            wrapper.AddView(card);
            root.AddView(wrapper);
            return root;
        }

        /// <summary>
        /// Builds a full-width label with 4 dp of padding above and below. Bold keeps the current
        /// typeface and only adds the bold style.
        /// </summary>
        private TextView CreateLabel(global::Android.Content.Context context, string text,
            float textSizeSp, global::Android.Graphics.Color color, bool bold, GravityFlags gravity)
        {
            var tv = new TextView(context)
            {
                Text = text,
                TextSize = textSizeSp,
                LayoutParameters = new LinearLayout.LayoutParams(
                    LinearLayout.LayoutParams.MatchParent,
                    LinearLayout.LayoutParams.WrapContent)
            };
            tv.SetTextColor(color);
            tv.Gravity = gravity;
            if (bold) tv.SetTypeface(tv.Typeface, global::Android.Graphics.TypefaceStyle.Bold);
            tv.SetPadding(0, Dp(context, 4), 0, Dp(context, 4));
            return tv;
        }

        /// <summary>
        /// Builds a 1 dp grey line. Its LayoutParameters were created as LinearLayout.LayoutParams,
        /// so the cast back to set 20 dp margins works.
        /// </summary>
        private global::Android.Views.View CreateDivider(global::Android.Content.Context context)
        {
            var v = new global::Android.Views.View(context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(
                    LinearLayout.LayoutParams.MatchParent,
                    Dp(context, 1))
            };
            v.SetBackgroundColor(global::Android.Graphics.Color.Rgb(232, 232, 232));
            var lp = (LinearLayout.LayoutParams)v.LayoutParameters!;
            lp.TopMargin = Dp(context, 20);
            lp.BottomMargin = Dp(context, 20);
            return v;
        }

        /// <summary>
        /// The number-password input type shows a numeric keypad and masks the digits. The length
        /// filter stops input after 4 characters. Width 0 with weight 1 makes the field fill the
        /// row space left of the button.
        /// </summary>
        private EditText CreatePinInput(global::Android.Content.Context context)
        {
            var input = new EditText(context)
            {
                Hint = "----",
                InputType = global::Android.Text.InputTypes.ClassNumber | global::Android.Text.InputTypes.NumberVariationPassword,
                TextSize = 20f,
                LayoutParameters = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.WrapContent, 1f)
            };
            input.Gravity = GravityFlags.Center;
            input.SetMaxLines(1);
            input.SetFilters(new global::Android.Text.IInputFilter[] { new global::Android.Text.InputFilterLengthFilter(4) });
            var bg = new GradientDrawable();
            bg.SetColor(global::Android.Graphics.Color.Rgb(250, 250, 250));
            bg.SetStroke(Dp(context, 2), global::Android.Graphics.Color.Rgb(224, 224, 224));
            bg.SetCornerRadius(Dp(context, 12));
            input.Background = bg;
            input.SetPadding(Dp(context, 14), Dp(context, 12), Dp(context, 14), Dp(context, 12));
            return input;
        }

        /// <summary>
        /// Builds a row with the given input first, then a rounded, content-sized button with 10 dp
        /// of left margin that calls onClick.
        /// </summary>
        private LinearLayout CreatePinRow(global::Android.Content.Context context, EditText input,
            string btnText, global::Android.Graphics.Color btnColor, Action onClick)
        {
            var row = new LinearLayout(context)
            {
                Orientation = Orientation.Horizontal,
                LayoutParameters = new LinearLayout.LayoutParams(
                    LinearLayout.LayoutParams.MatchParent,
                    LinearLayout.LayoutParams.WrapContent)
            };
            ((LinearLayout.LayoutParams)row.LayoutParameters).TopMargin = Dp(context, 8);
            row.AddView(input);

            var button = new Button(context)
            {
                Text = btnText,
                TextSize = 13f,
                LayoutParameters = new LinearLayout.LayoutParams(
                    LinearLayout.LayoutParams.WrapContent,
                    LinearLayout.LayoutParams.WrapContent)
            };
            // Turning off all-caps keeps the button text exactly as passed in.
            button.SetAllCaps(false);
            button.SetTextColor(global::Android.Graphics.Color.White);
            button.SetTypeface(button.Typeface, global::Android.Graphics.TypefaceStyle.Bold);
            var btnBg = new GradientDrawable();
            btnBg.SetColor(btnColor);
            btnBg.SetCornerRadius(Dp(context, 12));
            button.Background = btnBg;
            button.SetPadding(Dp(context, 20), Dp(context, 12), Dp(context, 20), Dp(context, 12));
            var lp = (LinearLayout.LayoutParams)button.LayoutParameters!;
            lp.LeftMargin = Dp(context, 10);
            lp.Gravity = GravityFlags.CenterVertical;
            button.Click += (s, e) => onClick();
            row.AddView(button);
            return row;
        }

        /// <summary>
        /// Shows nothing while a warning or the lock is already up. The card is as tall as its
        /// content and centered. NotFocusable keeps the keyboard focus with the app underneath. It
        /// closes itself after autoDismissSeconds × 1000 ms; for example, 15 gives 15000 ms.
        /// </summary>
        public void ShowWarningOverlay(int remainingSeconds, int autoDismissSeconds)
        {
            if (_warningShowing || _isShowing) return;

            MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    var context = global::Android.App.Application.Context;
                    // Without permission the warning is skipped silently; unlike the lock, it has
                    // no in-app fallback.
                    if (!global::Android.Provider.Settings.CanDrawOverlays(context)) return;

                    // The window manager is looked up locally rather than stored in the field.
                    // HideWarningOverlay looks it up again to remove the view.
                    var wm = context.GetSystemService(Context.WindowService)?.JavaCast<global::Android.Views.IWindowManager>();
                    if (wm == null) return;

                    _warningView = CreateWarningView(context, remainingSeconds);

                    var layoutParams = new WindowManagerLayoutParams(
                        WindowManagerLayoutParams.MatchParent,
                        WindowManagerLayoutParams.WrapContent,
                        WindowManagerTypes.ApplicationOverlay,
                        WindowManagerFlags.NotFocusable |
                        WindowManagerFlags.LayoutInScreen,
                        Format.Translucent);

                    layoutParams.Gravity = GravityFlags.Center;
                    wm.AddView(_warningView, layoutParams);
                    // The flag is set before the timer is posted, so the auto-dismiss callback
                    // passes HideWarningOverlay's guard.
                    _warningShowing = true;

                    // Auto-dismiss after the given delay
                    _warningHandler = new global::Android.OS.Handler(global::Android.OS.Looper.MainLooper);
                    _warningHandler.PostDelayed(
                        new Java.Lang.Runnable(() => HideWarningOverlay()),
                        autoDismissSeconds * 1000);
                }
                catch { }
            });
        }

        /// <summary>
        /// Any earlier loop is stopped first, so only one runnable is ever queued. Every 500 ms it
        /// sets the music stream to 0 if it is above 0, without a sound or vibration for the
        /// change.
        /// </summary>
        private void StartMuteEnforcer()
        {
            StopMuteEnforcer();
            _muteEnforcerHandler = new global::Android.OS.Handler(global::Android.OS.Looper.MainLooper);
            _muteEnforcerRunnable = new Java.Lang.Runnable(() =>
            {
                // This returns before reposting, so the loop ends the first time a tick finds the
                // lock overlay not showing.
                if (!_isShowing) return;
                try
                {
                    var audio = (global::Android.Media.AudioManager?)global::Android.App.Application.Context.GetSystemService(Context.AudioService);
                    if (audio != null && audio.GetStreamVolume(global::Android.Media.Stream.Music) > 0)
                        audio.SetStreamVolume(global::Android.Media.Stream.Music, 0, global::Android.Media.VolumeNotificationFlags.RemoveSoundAndVibrate);
                }
                catch { }
                // The runnable reposts itself through the fields. After StopMuteEnforcer nulls the
                // handler, no new post is made.
                _muteEnforcerHandler?.PostDelayed(_muteEnforcerRunnable!, 500);
            });
            _muteEnforcerHandler.PostDelayed(_muteEnforcerRunnable, 500);
        }

        /// <summary>
        /// Removes any pending tick and drops both references. It does nothing when no loop is
        /// running.
        /// </summary>
        private void StopMuteEnforcer()
        {
            _muteEnforcerHandler?.RemoveCallbacks(_muteEnforcerRunnable!);
            _muteEnforcerHandler = null;
            _muteEnforcerRunnable = null;
        }

        public void HideWarningOverlay()
        {
            // Called by the I KNOW button, by the auto-dismiss timer, or from outside; the guard
            // makes repeat calls do nothing.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                if (_warningView != null && _warningShowing)
                {
                    try
                    {
                        var wm = global::Android.App.Application.Context.GetSystemService(Context.WindowService)
                            ?.JavaCast<global::Android.Views.IWindowManager>();
                        wm?.RemoveView(_warningView);
                    }
                    catch { }
                    _warningView = null;
                    _warningShowing = false;
                    // Passing null clears every pending post on the handler, so dismissing with
                    // the button also cancels the auto-dismiss.
                    _warningHandler?.RemoveCallbacksAndMessages(null);
                }
            });
        }

        private global::Android.Views.View CreateWarningView(global::Android.Content.Context context,
            int remainingSeconds)
        {
            // Whole minutes are shown when there is at least one. For example, 125 gives "2
            // minutes", 60 gives "1 minute", and 45 gives "45 seconds".
            var mins = remainingSeconds / 60;
            var timeText = mins > 0 ? $"{mins} minute{(mins > 1 ? "s" : "")}" : $"{remainingSeconds} seconds";

            var root = new LinearLayout(context)
            {
                Orientation = Orientation.Vertical,
                LayoutParameters = new global::Android.Views.ViewGroup.LayoutParams(
                    global::Android.Views.ViewGroup.LayoutParams.MatchParent,
                    global::Android.Views.ViewGroup.LayoutParams.WrapContent)
            };
            var bg = new GradientDrawable();
            bg.SetColor(global::Android.Graphics.Color.Rgb(40, 10, 80));
            bg.SetCornerRadius(Dp(context, 20));
            root.Background = bg;
            root.SetPadding(Dp(context, 28), Dp(context, 24), Dp(context, 28), Dp(context, 24));

            // The 20 dp side margins keep the card away from the screen edges, and the 16 dp
            // elevation gives it a shadow over the app behind.
            var lp = new LinearLayout.LayoutParams(
                LinearLayout.LayoutParams.MatchParent,
                LinearLayout.LayoutParams.WrapContent);
            lp.LeftMargin = Dp(context, 20);
            lp.RightMargin = Dp(context, 20);
            root.LayoutParameters = lp;
            root.Elevation = Dp(context, 16);

            // Warning icon + title
            var title = new TextView(context)
            {
                Text = "⚠️  TIME WARNING",
                TextSize = 18f,
                LayoutParameters = new LinearLayout.LayoutParams(
                    LinearLayout.LayoutParams.MatchParent,
                    LinearLayout.LayoutParams.WrapContent)
            };
            title.SetTextColor(global::Android.Graphics.Color.Rgb(255, 200, 50));
            title.SetTypeface(title.Typeface, global::Android.Graphics.TypefaceStyle.Bold);
            title.Gravity = GravityFlags.Center;
            root.AddView(title);

            // Time remaining
            var timeLabel = new TextView(context)
            {
                Text = $"Only {timeText} remaining!",
                TextSize = 22f,
                LayoutParameters = new LinearLayout.LayoutParams(
                    LinearLayout.LayoutParams.MatchParent,
                    LinearLayout.LayoutParams.WrapContent)
            };
            timeLabel.SetTextColor(global::Android.Graphics.Color.White);
            timeLabel.SetTypeface(timeLabel.Typeface, global::Android.Graphics.TypefaceStyle.Bold);
            timeLabel.Gravity = GravityFlags.Center;
            timeLabel.SetPadding(0, Dp(context, 12), 0, Dp(context, 8));
            root.AddView(timeLabel);

            // Message
            var message = new TextView(context)
            {
                Text = "Please start wrapping up your work.",
                TextSize = 14f,
                LayoutParameters = new LinearLayout.LayoutParams(
                    LinearLayout.LayoutParams.MatchParent,
                    LinearLayout.LayoutParams.WrapContent)
            };
            message.SetTextColor(global::Android.Graphics.Color.Rgb(200, 180, 240));
            message.Gravity = GravityFlags.Center;
            message.SetPadding(0, 0, 0, Dp(context, 16));
            root.AddView(message);

            // Dismiss button
            var btn = new Button(context)
            {
                Text = "I KNOW",
                TextSize = 15f,
                LayoutParameters = new LinearLayout.LayoutParams(
                    LinearLayout.LayoutParams.MatchParent,
                    Dp(context, 48))
            };
            btn.SetAllCaps(false);
            btn.SetTextColor(global::Android.Graphics.Color.Rgb(40, 10, 80));
            btn.SetTypeface(btn.Typeface, global::Android.Graphics.TypefaceStyle.Bold);
            var btnBg = new GradientDrawable();
            btnBg.SetColor(global::Android.Graphics.Color.Rgb(255, 200, 50));
            btnBg.SetCornerRadius(Dp(context, 12));
            btn.Background = btnBg;
            btn.Click += (s, e) => HideWarningOverlay();
            root.AddView(btn);

            return root;
        }



        /// <summary>
        /// Multiplies by the display density and truncates toward zero. At density 2.75, 24 dp
        /// becomes 66 px and 1 dp becomes 2 px.
        /// </summary>
        private static int Dp(global::Android.Content.Context context, int dp) =>
            (int)(dp * context.Resources!.DisplayMetrics!.Density);
    }
}
