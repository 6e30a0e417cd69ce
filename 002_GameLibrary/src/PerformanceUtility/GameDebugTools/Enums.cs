/*
 * Flags enums for the debug tools. AppendNumberOptions switches a plus sign and digit grouping on
 * independently. Alignment combines one horizontal bit with one vertical bit, e.g. TopRight = Top
 * | Right = 0x8 | 0x2 = 0xA.
 */
using System;

namespace PerformanceUtility.GameDebugTools
{
    [Flags]
    public enum AppendNumberOptions
    {
        None = 0x0,
        PositiveSign = 0x1,
        NumberGroup = 0x2
    }

    [Flags]
    public enum Alignment
    {
        None = 0x0,
        Left = 0x1,
        Right = 0x2,
        HorizontalCenter = 0x4,
        Top = 0x8,
        Bottom = 0x10,
        VerticalCenter = 0x20,
        TopLeft = Top | Left,
        TopRight = Top | Right,
        TopCenter = Top | HorizontalCenter,
        BottomLeft = Bottom | Left,
        BottomRight = Bottom | Right,
        BottomCenter = Bottom | HorizontalCenter,
        CenterLeft = VerticalCenter | Left,
        CenterRight = VerticalCenter | Right,
        Center = VerticalCenter | HorizontalCenter
    }
}
