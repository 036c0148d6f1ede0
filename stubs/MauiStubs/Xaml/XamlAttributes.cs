// Stand-in for the XAML attributes and XamlParseException of Microsoft.Maui.Controls.Xaml (.NET MAUI).
namespace Microsoft.Maui.Controls.Xaml;

[Flags]
public enum XamlCompilationOptions
{
    Skip = 1 << 0,
    Compile = 1 << 1,
}

// The stand-in always loads XAML at run time; the option is kept for the callers only.
[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class, Inherited = false)]
public sealed class XamlCompilationAttribute : Attribute
{
    public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) => XamlCompilationOptions = xamlCompilationOptions;

    public XamlCompilationOptions XamlCompilationOptions { get; set; }
}

[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class XamlFilePathAttribute : Attribute
{
    public XamlFilePathAttribute([System.Runtime.CompilerServices.CallerFilePath] string filePath = "") => FilePath = filePath;

    public string FilePath { get; }
}

[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class AcceptEmptyServiceProviderAttribute : Attribute
{
}

public class XamlParseException : Exception
{
    public XamlParseException(string message) : base(message) { }

    public XamlParseException(string message, Exception innerException) : base(message, innerException) { }

    /// <summary>
    /// MAUI's version takes an IXmlLineInfo and exposes XmlInfo, while this stub takes a resource
    /// name and line and writes them into the message.
    /// </summary>
    public XamlParseException(string message, string resourceName, int lineNumber, Exception innerException = null)
        : base($"{resourceName}({lineNumber}): {message}", innerException)
    {
        ResourceName = resourceName;
        LineNumber = lineNumber;
    }

    public string ResourceName { get; }

    public int LineNumber { get; }
}
