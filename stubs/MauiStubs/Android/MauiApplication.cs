// Stand-in for Microsoft.Maui.MauiApplication and Microsoft.Maui.MauiAppCompatActivity (.NET MAUI, Android): app start as Android does it.
using Android.OS;
using Android.Runtime;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;

namespace Microsoft.Maui;

// Android creates it first: OnCreate builds the MauiApp (MauiProgram.CreateMauiApp) and resolves the app (App).
public abstract class MauiApplication : global::Android.App.Application
{
    protected MauiApplication(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership) => Current = this;

    public static MauiApplication Current { get; private set; }

    public IServiceProvider Services { get; protected set; }

    public IApplication Application { get; protected set; }

    protected abstract MauiApp CreateMauiApp();

    public override void OnCreate()
    {
        Services = CreateMauiApp().Services;
        Application = Services.GetService<IApplication>() ?? Services.GetRequiredService<Microsoft.Maui.Controls.Application>();
        base.OnCreate();
    }
}

// Android then starts the launcher activity: OnCreate makes the app current and opens its window.
public class MauiAppCompatActivity : global::Android.App.Activity
{
    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        Microsoft.Maui.ApplicationModel.Platform.CurrentActivity = this;
        var mauiApplication = MauiApplication.Current
            ?? throw new InvalidOperationException("No MauiApplication: create the MainApplication and call its OnCreate before the activity.");
        if (mauiApplication.Application is not Microsoft.Maui.Controls.Application application)
            throw new InvalidOperationException("The registered IApplication is not a Microsoft.Maui.Controls.Application.");
        Microsoft.Maui.Controls.Application.Current = application;
        if (application.Windows.Count == 0)
            application.OpenActivityWindow();
    }

    // stand-in: the host starts the activity as Android does
    public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
}
