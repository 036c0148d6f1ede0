using Jetty_Mobile.Resources.Controls;

namespace Jetty_Mobile.Views.Breadcrumbs;

/// <summary>
///     Shows where the user is in a folder tree: the home icon followed by the folder names,
///     e.g. Templates > Letters > Sales.
/// </summary>
public partial class JettyBreadcrumbs : HorizontalStackLayout
{
    private const char Separator = '>';

    public JettyBreadcrumbs()
    {
        InitializeComponent();
    }

    /// <summary>
    ///     Appends a trail of folder names, given as one string separated by '>' (a trailing '>' is allowed),
    ///     after the home icon. A page passes its whole trail each time it appears, so the trail shown before
    ///     is replaced.
    /// </summary>
    public void AppendTrail(string trail)
    {
        Trail.Clear();

        foreach (string crumb in (trail ?? string.Empty).Split(Separator, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            Trail.Add(new JettyLabel { Text = Separator.ToString(), VerticalOptions = LayoutOptions.Center });
            Trail.Add(new JettyLabel { Text = crumb, VerticalOptions = LayoutOptions.Center });
        }
    }
}
