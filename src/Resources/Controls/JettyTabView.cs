/*
 * A Telerik RadTabView whose header look is built in code. The constructor sets the header strip
 * background, then builds a CommonStates visual state group. In that group, Selected and Normal
 * each set text color, font size, background and font weight from AppColors and AppDimensions, and
 * Disabled sets nothing. The group is attached to header items through a HeaderItemStyle setter on
 * VisualStateGroupsProperty, so items change appearance as selection changes. The style's plain
 * setters give the look before any state applies, and ApplyToDerivedTypes lets both styles reach
 * subclasses of the header types.
 */
namespace Jetty_Mobile.Resources.Controls;

using Telerik.Maui.Controls;
using Helpers.Constants;

internal class JettyTabView : RadTabView
{
    public JettyTabView()
    {
        HeaderStyle = new Style(typeof(TabViewHeader))
        {
            ApplyToDerivedTypes = true,
            Setters =
            {
                new Setter()
                {
                    Property = TabViewContentBase.BackgroundColorProperty,
                    Value = AppColors.TabSelectorBackground
                }
            }
        };

        // The group list is built first because the HeaderItemStyle setter below takes it as a
        // value.
        var headerItemVisualStateGroups = new VisualStateGroupList();

        var commonStates = new VisualStateGroup()
        {
            Name = "CommonStates"
        };
        var normalState = new VisualState()
        {
            Name = "Normal"
        };
        // With no setters, Disabled adds no overrides, so a disabled item falls back to the
        // style's base values.
        var disabledState = new VisualState()
        {
            Name = "Disabled"
        };
        var selectedState = new VisualState()
        {
            Name = "Selected"
        };

        // Selected differs from Normal in all four properties: selected colors, the active font
        // size, and bold text.
        selectedState.Setters.Add(new Setter()
        {

            Property = TabViewHeaderItem.TextColorProperty,
            Value = AppColors.TabSelectedTextColor
        });

        selectedState.Setters.Add(new Setter()
        {
            Property = TabViewHeaderItem.FontSizeProperty,
            Value = AppDimensions.TabSelectorFontSizeActive
        });

        selectedState.Setters.Add(new Setter()
        {
            Property = TabViewContentBase.BackgroundColorProperty,
            Value = AppColors.TabSelectedBackground
        });

        selectedState.Setters.Add(new Setter()
        {
            Property = TabViewHeaderItem.FontAttributesProperty,
            Value = FontAttributes.Bold
        });

        normalState.Setters.Add(new Setter()
        {

            Property = TabViewHeaderItem.TextColorProperty,
            Value = AppColors.TabNonSelectedTextColor
        });

        normalState.Setters.Add(new Setter()
        {
            Property = TabViewHeaderItem.FontSizeProperty,
            Value = AppDimensions.TabSelectorFontSize
        });

        normalState.Setters.Add(new Setter()
        {
            Property = TabViewContentBase.BackgroundColorProperty,
            Value = AppColors.TabNonSelectedBackground
        });

        normalState.Setters.Add(new Setter()
        {
            Property = TabViewHeaderItem.FontAttributesProperty,
            Value = FontAttributes.None
        });

        commonStates.States.Add(normalState);
        commonStates.States.Add(disabledState);
        commonStates.States.Add(selectedState);

        headerItemVisualStateGroups.Add(commonStates);

        // The base text color here is TabSelectorText, but the Normal state replaces it with
        // TabNonSelectedTextColor once the state manager applies Normal.
        HeaderItemStyle = new Style(typeof(TabViewHeaderItem))
        {
            ApplyToDerivedTypes = true,
            Setters =
            {
                new Setter()
                {

                    Property = TabViewHeaderItem.TextColorProperty,
                    Value = AppColors.TabSelectorText
                },
                new Setter()
                {
                    Property = TabViewHeaderItem.FontSizeProperty,
                    Value = AppDimensions.TabSelectorFontSize
                },
                new Setter()
                {
                    Property = TabViewContentBase.BackgroundColorProperty,
                    Value = AppColors.TabSelectorBackground
                },
                new Setter()
                {
                    Property = TabViewHeaderItem.FontAttributesProperty,
                    Value = FontAttributes.None
                },
                new Setter()
                {
                    Property = VisualStateManager.VisualStateGroupsProperty,
                    Value = headerItemVisualStateGroups
                }
            }
        };
    }
}
