/*
 * Frame rounding styles: Normal, Top, Bottom and Rounded, numbered from zero.
 */
namespace Jetty_Mobile.Helpers.Enums;

public enum RoundedFrameOptions
{
    Normal,
    Top,
    Bottom,
    Rounded,
}
