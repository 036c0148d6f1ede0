using System;

namespace Jetty_Mobile.Helpers.Attributes
{
    /// <summary>
    /// Place this attribute on a Class.
    /// The user will NOT be able to manually exclude any of the properties marked with [IncludeProperty].  
    /// These properties are required.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class ExcludePropertiesAttribute : Attribute
    {
        /// <summary>
        /// A stateless marker. It can be applied once per class, and derived classes inherit it.
        /// </summary>
        public ExcludePropertiesAttribute()
        { }
    }
}
