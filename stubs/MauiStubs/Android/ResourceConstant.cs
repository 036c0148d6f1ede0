// Stand-in for _Microsoft.Android.Resource.Designer.ResourceConstant, which the .NET for Android build generates from the
// app's Android resources (src/Platforms/Android/Resources/Resource.designer.cs derives from it); only the ids the app uses.
namespace _Microsoft.Android.Resource.Designer;

public class ResourceConstant
{
    public class Style
    {
        public const int JettyAppTheme = 0x7f130000;
    }
}
