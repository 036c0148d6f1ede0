/*
 * Describes one popup button: the option it returns, its caption, and an optional icon and colors.
 * The only constructor assigns every property, so the initializers are always overwritten. new
 * PopupOptionButtonModel(PopupOption.None, "Cancel") leaves the icon and colors null.
 */
using Jetty_Mobile.Helpers.Enums;
using Jetty_Mobile.Models;

namespace Jetty_Mobile.Models.Common;

public class PopupOptionButtonModel
{
    public PopupOption Option { get; set; } = PopupOption.None;
    public string Caption { get; set; } = string.Empty;
    public ImageSource Icon { get; set; } = null;
    public Color BackgroundColor { get; set; } = null;
    public Color TextColor { get; set; } = null;
    public Color BorderColor { get; set; } = null;

    public PopupOptionButtonModel(PopupOption option, string caption, ImageSource icon = null,
                            Color backgroundColor = null, Color textColor = null, Color borderColor = null)
    {
        Option = option;
        Caption = caption;
        Icon = icon;
        BackgroundColor = backgroundColor;
        TextColor = textColor;
        BorderColor = borderColor;
    }
}
