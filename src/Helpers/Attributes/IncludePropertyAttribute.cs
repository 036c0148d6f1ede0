using System;
using System.Linq;

namespace Jetty_Mobile.Helpers.Attributes
{
    /// <summary>
    /// Place this attribute on a property.  
    /// The user will NOT be able to manually exclude any properties marked with [IncludeProperty] but the user CAN manually exclude some or all of the non flagged properties.  
    /// Use this to exclude the entire table from being saved.  Example HeartbeatExpirations.
    /// Read about the different attributes the JettyObject class has:  Jetty_Mobile.DeviceDB.Attributes.    
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public class IncludePropertyAttribute : Attribute
    {
        /// <summary>
        /// A parameterless marker whose presence alone carries the meaning. It is allowed once per
        /// property, and overriding properties inherit it when read via
        /// Attribute.GetCustomAttribute.
        /// </summary>
        public IncludePropertyAttribute()
        { }
    }
}
