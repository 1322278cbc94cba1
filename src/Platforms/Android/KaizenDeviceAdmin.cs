using Android.App;
using Android.App.Admin;
using Android.Content;

namespace KaizenMobileTimer.Platforms.Android;

[BroadcastReceiver(Permission = "android.permission.BIND_DEVICE_ADMIN", Exported = true)]
[MetaData("android.app.device_admin", Resource = "@xml/device_admin")]
[IntentFilter(["android.app.action.DEVICE_ADMIN_ENABLED"])]
public class KaizenDeviceAdmin : DeviceAdminReceiver
{
    public override void OnEnabled(Context context, Intent intent)
    {
        base.OnEnabled(context, intent);
    }

    public override void OnDisabled(Context context, Intent intent)
    {
        base.OnDisabled(context, intent);
    }

    public static bool IsAdminActive()
    {
        var context = global::Android.App.Application.Context;
        if (context.GetSystemService(Context.DevicePolicyService) is not DevicePolicyManager dpm)
            return false;

        // The component must name this receiver class so the system matches the admin entry
        // declared for it.
        var componentName = new ComponentName(context, Java.Lang.Class.FromType(typeof(KaizenDeviceAdmin)));
        return dpm.IsAdminActive(componentName);
    }

    /// <summary>
    /// This only opens the system consent screen; admin is active only after the user accepts, so
    /// check IsAdminActive afterwards.
    /// </summary>
    public static void RequestAdmin()
    {
        var context = global::Android.App.Application.Context;
        var componentName = new ComponentName(context, Java.Lang.Class.FromType(typeof(KaizenDeviceAdmin)));
        var intent = new Intent(DevicePolicyManager.ActionAddDeviceAdmin);
        intent.PutExtra(DevicePolicyManager.ExtraDeviceAdmin, componentName);
        intent.PutExtra(DevicePolicyManager.ExtraAddExplanation,
            "Kaizen Timer needs device admin permission to prevent children from uninstalling the app.");
        // Started from the application context, which has no task, so NewTask is required.
        intent.AddFlags(ActivityFlags.NewTask);
        context.StartActivity(intent);
    }

    public static void RemoveAdmin()
    {
        var context = global::Android.App.Application.Context;
        if (context.GetSystemService(Context.DevicePolicyService) is not DevicePolicyManager dpm)
            return;

        var componentName = new ComponentName(context, Java.Lang.Class.FromType(typeof(KaizenDeviceAdmin)));
        // Deactivation completes asynchronously, so IsAdminActive may still report true right
        // after this returns.
        dpm.RemoveActiveAdmin(componentName);
    }
}
