// Stand-in for the Java interop types (Java.Lang, Android.Runtime): plain .NET objects, no JVM.
namespace Java.Lang
{
    public class Object : Android.Runtime.IJavaObject { }

    public interface IRunnable { void Run(); }

    public class Runnable(Action run) : Object, IRunnable
    {
        public void Run() => run();
    }

    public class Class(Type type) : Object
    {
        public Type Type { get; } = type;
        public static Class FromType(Type type) => new(type);
    }
}

namespace Android.Runtime
{
    public interface IJavaObject { }

    public enum JniHandleOwnership { DoNotTransfer, TransferLocalRef }

    public static class Extensions
    {
        public static T? JavaCast<T>(this IJavaObject? instance) where T : class, IJavaObject => (T?)instance;
    }
}
