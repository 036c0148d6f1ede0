// Stand-in for Android.Views.View / Window and Android.Graphics.Color (.NET for Android): the window keeps the bar colours it is given.
namespace Android.Graphics
{
    public readonly struct Color : IEquatable<Color>
    {
        private readonly int _argb;

        public Color(int argb) => _argb = argb;
        public Color(byte r, byte g, byte b, byte a) => _argb = (a << 24) | (r << 16) | (g << 8) | b;

        public byte A => (byte)(_argb >> 24);
        public byte R => (byte)(_argb >> 16);
        public byte G => (byte)(_argb >> 8);
        public byte B => (byte)_argb;

        public int ToArgb() => _argb;
        public bool Equals(Color other) => _argb == other._argb;
        public override bool Equals(object obj) => obj is Color other && Equals(other);
        public override int GetHashCode() => _argb;
        public override string ToString() => $"#{(uint)_argb:X8}";
    }
}

namespace Android.Views
{
    public class View { }

    /// <summary>
    /// Unlike Android's abstract Window, this one can be created directly, and setting a bar colour
    /// only stores it, drawing nothing.
    /// </summary>
    public class Window
    {
        // stand-in: the colours last set
        public Android.Graphics.Color StatusBarColor { get; private set; }
        public Android.Graphics.Color NavigationBarColor { get; private set; }

        public void SetStatusBarColor(Android.Graphics.Color color) => StatusBarColor = color;
        public void SetNavigationBarColor(Android.Graphics.Color color) => NavigationBarColor = color;
    }
}
