using System;

namespace PelnoRen
{
    /// <summary>
    /// One glyph reported by the PDF text stripper: its position, size and text. The numbers are
    /// kept as the float's string form and must be parsed before any arithmetic.
    /// </summary>
    class PDFData
    {
        String _XPos = null;
        String _YPos = null;
        String _Width = null;
        String _Height = null;
        String _Data = null;

        public string XPos { get => _XPos; set => _XPos = value; }
        public string YPos { get => _YPos; set => _YPos = value; }
        public string Width { get => _Width; set => _Width = value; }
        public string Height { get => _Height; set => _Height = value; }
        public string Data { get => _Data; set => _Data = value; }
    }
}
