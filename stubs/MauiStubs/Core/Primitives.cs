// Stand-in for the Microsoft.Maui core value types (Thickness, CornerRadius, GridLength, LayoutOptions, Keyboard, Easing) and enums (.NET MAUI): plain data, no rendering.
using System.ComponentModel;
using System.Globalization;

namespace Microsoft.Maui;

[TypeConverter(typeof(Converters.ThicknessTypeConverter))]
public struct Thickness : IEquatable<Thickness>
{
    public double Left { get; set; }
    public double Top { get; set; }
    public double Right { get; set; }
    public double Bottom { get; set; }
    public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize) { }
    public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize) { }
    public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
    public static Thickness Zero => new(0);
    public double HorizontalThickness => Left + Right;
    public double VerticalThickness => Top + Bottom;
    public bool IsEmpty => Left == 0 && Top == 0 && Right == 0 && Bottom == 0;
    public static implicit operator Thickness(double uniformSize) => new(uniformSize);
    public bool Equals(Thickness o) => Left == o.Left && Top == o.Top && Right == o.Right && Bottom == o.Bottom;
    public override bool Equals(object obj) => obj is Thickness t && Equals(t);
    public override int GetHashCode() => HashCode.Combine(Left, Top, Right, Bottom);
    public static bool operator ==(Thickness a, Thickness b) => a.Equals(b);
    public static bool operator !=(Thickness a, Thickness b) => !a.Equals(b);
    public override string ToString() => string.Create(CultureInfo.InvariantCulture, $"{Left},{Top},{Right},{Bottom}");
}

[TypeConverter(typeof(Converters.CornerRadiusTypeConverter))]
public struct CornerRadius : IEquatable<CornerRadius>
{
    public double TopLeft { get; }
    public double TopRight { get; }
    public double BottomLeft { get; }
    public double BottomRight { get; }
    public CornerRadius(double uniformRadius) : this(uniformRadius, uniformRadius, uniformRadius, uniformRadius) { }
    public CornerRadius(double topLeft, double topRight, double bottomLeft, double bottomRight) { TopLeft = topLeft; TopRight = topRight; BottomLeft = bottomLeft; BottomRight = bottomRight; }
    public static implicit operator CornerRadius(double uniformRadius) => new(uniformRadius);
    public bool Equals(CornerRadius o) => TopLeft == o.TopLeft && TopRight == o.TopRight && BottomLeft == o.BottomLeft && BottomRight == o.BottomRight;
    public override bool Equals(object obj) => obj is CornerRadius c && Equals(c);
    public override int GetHashCode() => HashCode.Combine(TopLeft, TopRight, BottomLeft, BottomRight);
    public static bool operator ==(CornerRadius a, CornerRadius b) => a.Equals(b);
    public static bool operator !=(CornerRadius a, CornerRadius b) => !a.Equals(b);
    public override string ToString() => string.Create(CultureInfo.InvariantCulture, $"{TopLeft},{TopRight},{BottomLeft},{BottomRight}");
}

public enum GridUnitType { Absolute, Star, Auto }

[TypeConverter(typeof(Converters.GridLengthTypeConverter))]
public readonly struct GridLength : IEquatable<GridLength>
{
    public double Value { get; }
    public GridUnitType GridUnitType { get; }
    public GridLength(double value) : this(value, GridUnitType.Absolute) { }
    /// <summary>
    /// Takes any value and unit here, while MAUI throws an ArgumentException for a negative or NaN
    /// value.
    /// </summary>
    public GridLength(double value, GridUnitType type) { Value = value; GridUnitType = type; }
    public static GridLength Auto => new(1, GridUnitType.Auto);
    public static GridLength Star => new(1, GridUnitType.Star);
    public bool IsAbsolute => GridUnitType == GridUnitType.Absolute;
    public bool IsAuto => GridUnitType == GridUnitType.Auto;
    public bool IsStar => GridUnitType == GridUnitType.Star;
    public static implicit operator GridLength(double absoluteValue) => new(absoluteValue);
    public bool Equals(GridLength o) => Value == o.Value && GridUnitType == o.GridUnitType;
    public override bool Equals(object obj) => obj is GridLength g && Equals(g);
    public override int GetHashCode() => HashCode.Combine(Value, GridUnitType);
    public static bool operator ==(GridLength a, GridLength b) => a.Equals(b);
    public static bool operator !=(GridLength a, GridLength b) => !a.Equals(b);
    public override string ToString() => GridUnitType switch
    {
        GridUnitType.Auto => "Auto",
        GridUnitType.Star => Value == 1 ? "*" : Value.ToString(CultureInfo.InvariantCulture) + "*",
        _ => Value.ToString(CultureInfo.InvariantCulture),
    };
}

public enum Aspect { AspectFit, AspectFill, Fill, Center }
public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap, HeadTruncation, TailTruncation, MiddleTruncation }
public enum ReturnType { Default, Done, Go, Next, Search, Send }
public enum TextAlignment { Start, Center, End, Justify }
public enum TextType { Text, Html }
public enum TextTransform { Default, None, Lowercase, Uppercase }
public enum FlowDirection { MatchParent, LeftToRight, RightToLeft }
public enum ClearButtonVisibility { Never, WhileEditing }
public enum ScrollOrientation { Vertical, Horizontal, Both, Neither }
public enum ScrollBarVisibility { Default, Always, Never }
[Flags] public enum KeyboardFlags { None = 0, CapitalizeSentence = 1, Spellcheck = 2, Suggestions = 4, CapitalizeWord = 8, CapitalizeCharacter = 16, CapitalizeNone = 32, All = -1 }

[TypeConverter(typeof(Converters.KeyboardTypeConverter))]
public class Keyboard
{
    readonly string _name;
    protected Keyboard(string name) { _name = name; }
    internal Keyboard() : this("Default") { }
    public static Keyboard Default { get; } = new("Default");
    public static Keyboard Plain { get; } = new("Plain");
    public static Keyboard Chat { get; } = new("Chat");
    public static Keyboard Email { get; } = new("Email");
    public static Keyboard Numeric { get; } = new("Numeric");
    public static Keyboard Telephone { get; } = new("Telephone");
    public static Keyboard Text { get; } = new("Text");
    public static Keyboard Url { get; } = new("Url");
    /// <summary>
    /// The flags survive only as text in the keyboard's name here, while MAUI returns a
    /// CustomKeyboard whose Flags can be read back.
    /// </summary>
    public static Keyboard Create(KeyboardFlags flags) => new("Custom:" + flags);
    public override string ToString() => _name;
}

public class Easing
{
    readonly Func<double, double> _f;
    public Easing(Func<double, double> easingFunc) { _f = easingFunc; }
    public double Ease(double v) => _f(v);
    public static readonly Easing Linear = new(x => x);
    public static readonly Easing SinIn = new(x => 1 - Math.Cos(x * Math.PI / 2));
    public static readonly Easing SinOut = new(x => Math.Sin(x * Math.PI / 2));
    public static readonly Easing SinInOut = new(x => -Math.Cos(Math.PI * x) / 2 + 0.5);
    public static readonly Easing CubicIn = new(x => x * x * x);
    public static readonly Easing CubicOut = new(x => Math.Pow(x - 1, 3) + 1);
    /// <summary>
    /// BounceOut and SpringOut are plain linear curves here, so they return their input unchanged,
    /// unlike MAUI, where they bounce and overshoot.
    /// </summary>
    public static readonly Easing BounceOut = new(x => x);
    public static readonly Easing SpringOut = new(x => x);
    public static implicit operator Easing(Func<double, double> func) => new(func);
}
