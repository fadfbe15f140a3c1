/*
 * Stores one text box as six coordinate strings. Nothing keeps Width equal to RightX minus LeftX,
 * or Height equal to the difference of the Y values, so callers must set and parse them
 * consistently.
 */
using System;

namespace PelnoRen
{
    class TextPoint
    {
        String _LeftX = null;
        String _RightX = null;
        String _TopY = null;
        String _BottomY = null;
        String _Width = null;
        String _Height = null;

        public string LeftX { get => _LeftX; set => _LeftX = value; }
        public string RightX { get => _RightX; set => _RightX = value; }
        public string TopY { get => _TopY; set => _TopY = value; }
        public string BottomY { get => _BottomY; set => _BottomY = value; }
        public string Width { get => _Width; set => _Width = value; }
        public string Height { get => _Height; set => _Height = value; }
    }
}
