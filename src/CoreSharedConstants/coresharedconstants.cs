/*
 * Serializable enums for font style, alignment and text wrapping; each reserves 0 as NULL, so an
 * unset field reads as NULL rather than as a real setting.
 */
using System;

namespace CoreSharedConstants
{
    [Serializable]
    public enum BL_FontStyle
    {
        NULL = 0,
        NORMAL = 1,
        ITALIC = 2,
    }

    [Serializable]
    public enum BL_HorizontalAlignment
    {
        NULL = 0,
        LEFT = 1,
        CENTER = 2,
        RIGHT = 3,
        STRETCH = 4,
    }

    [Serializable]
    public enum BL_TextAlignment
    {
        /// <summary>
        /// Numbering differs from BL_HorizontalAlignment, where CENTER is 2 and RIGHT is 3, so
        /// values cannot be cast between the two enums.
        /// </summary>
        NULL = 0,
        LEFT = 1,
        RIGHT = 2,
        CENTER = 3,
        JUSTIFY = 4,
    }

    [Serializable]
    public enum BL_TextWrapping
    {
        NULL = 0,
        NOWRAP = 1,
        WRAP = 2,
        WRAPWITHOVERFLOW = 3,
    }

    [Serializable]
    public enum BL_VerticalAlignment
    {
        NULL = 0,
        TOP = 1,
        CENTER = 2,
        BOTTOM = 3,
        STRETCH = 4,
    }
}
