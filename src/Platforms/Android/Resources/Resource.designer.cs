#pragma warning disable 1591

namespace Jetty_Mobile {
    
    
    /// <summary>Wrapper public class for static resource field generation (Activities, etc)</summary>
    public class Resource : _Microsoft.Android.Resource.Designer.ResourceConstant {
        
        public Resource() {
        }
    }
}
#pragma warning restore 1591
