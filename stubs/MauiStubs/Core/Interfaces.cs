// Stand-in for the Microsoft.Maui core interfaces (IView, IElement, IVisualTreeElement, ITextInput, IApplication, IWindow, Graphics.IShape) (.NET MAUI): markers for the plain element tree.
namespace Microsoft.Maui
{
    public interface IElement { }
    public interface IView : IElement { }
    public interface ITextInput : IView { string Text { get; set; } }
    public interface IApplication : IElement { }
    public interface IWindow : IElement { }

    /// <summary>The visual tree as the host walks it.</summary>
    public interface IVisualTreeElement
    {
        IReadOnlyList<IVisualTreeElement> GetVisualChildren();
        IVisualTreeElement GetVisualParent();
    }
}

namespace Microsoft.Maui.Graphics
{
    public interface IShape { }
}
