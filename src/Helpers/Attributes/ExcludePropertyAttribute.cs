using System;
using System.Linq;

namespace Jetty_Mobile.Helpers.Attributes
{
    /// <summary>
    /// Place this attribute on a property.  
    /// The user will NOT be able to manually exclude this property from being saved but this property will ALWAYS be excluded for saving.
    /// Save this property locally so that you can use it.
    /// Read about the different attributes this class has:  Jetty_Mobile.DeviceDB.Attributes.    
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public class ExcludePropertyAttribute : Attribute
    {
        /// <summary>
        /// A stateless marker, allowed once per property. Overrides inherit it only when read
        /// through Attribute.GetCustomAttribute, because PropertyInfo.GetCustomAttributes ignores
        /// its inherit flag.
        /// </summary>
        public ExcludePropertyAttribute()
        { }
    }
}
