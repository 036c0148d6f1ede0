// Stand-in for Microsoft.Maui.Layouts enums (AbsoluteLayoutFlags, Flex*) (.NET MAUI): plain values.
using System.ComponentModel;

namespace Microsoft.Maui.Layouts;

[Flags]
public enum AbsoluteLayoutFlags
{
    None = 0, XProportional = 1, YProportional = 2, WidthProportional = 4, HeightProportional = 8,
    PositionProportional = XProportional | YProportional, SizeProportional = WidthProportional | HeightProportional,
    All = PositionProportional | SizeProportional,
}

public enum FlexDirection { Row, RowReverse, Column, ColumnReverse }
public enum FlexWrap { NoWrap, Wrap, Reverse }
public enum FlexJustify { Start, Center, End, SpaceBetween, SpaceAround, SpaceEvenly }
public enum FlexAlignItems { Stretch, Center, Start, End }
public enum FlexAlignContent { Stretch, Center, Start, End, SpaceBetween, SpaceAround, SpaceEvenly }
public enum FlexAlignSelf { Auto, Stretch, Center, Start, End }
