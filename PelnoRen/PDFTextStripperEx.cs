/*
 * Records each glyph that PDFBox reports during text extraction as a PDFData record holding
 * position, size and text. Records go into one static list that every instance shares. A caller
 * clears the list with InitTextData, runs the inherited extraction, and then reads pdfDataList in
 * the order the glyphs arrived. Without the clear, records from earlier runs remain in the list.
 * Each record also goes to WritePDFDataToLog, which writes only while CommonFun.bDebugFlag is
 * true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using org.apache.pdfbox.text;
using org.apache.pdfbox;

namespace PelnoRen
{
    class PDFTextStripperEx: org.apache.pdfbox.text.PDFTextStripper
    {
        public static List<PDFData> pdfDataList = new List<PDFData>();  
        /// <summary>
        /// The base call runs first so the stripper's own text output still builds. PDFBox's getY
        /// measures down from the top of the page. All numbers are stored as strings in the current
        /// culture's format.
        /// </summary>
        protected override void processTextPosition(TextPosition textPosition) 
        {  
            PDFData pdfData = new PDFData();
            base.processTextPosition(textPosition);
            pdfData.XPos = textPosition.getX().ToString();
            pdfData.YPos = textPosition.getY().ToString();
            pdfData.Width = textPosition.getWidth().ToString();
            pdfData.Height = textPosition.getHeight().ToString();
            pdfData.Data = textPosition.getUnicode();
            pdfDataList.Add(pdfData);
            WritePDFDataToLog(pdfData.XPos,pdfData.YPos,pdfData.Width,pdfData.Height,pdfData.Data);
        }
        public void InitTextData()
        {
            pdfDataList.Clear();
        }
        public void WritePDFDataToConsole(string xPos, string yPos,string width,string height, string data)
        {
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("XPos:");
            strBuilder.Append(xPos);
            strBuilder.Append(" YPos:");
            strBuilder.Append(yPos);
            strBuilder.Append(" Width:");
            strBuilder.Append(width);
            strBuilder.Append(" Height:");
            strBuilder.Append(height);
            strBuilder.Append(" Data:");
            strBuilder.Append(data);
            Console.WriteLine(strBuilder.ToString());
        }
        /// <summary>
        /// Uses the same layout as WritePDFDataToConsole, e.g. "XPos:72 YPos:100.5 Width:6
        /// Height:7.2 Data:A". It returns without writing when Program.InitLog has turned the debug
        /// flag off.
        /// </summary>
        public void WritePDFDataToLog(string xPos, string yPos, string width, string height, string data)
        {
            StringBuilder strBuilder = new StringBuilder();
            if (!CommonFun.bDebugFlag)
            {
                return;
            }
            strBuilder.Append("XPos:");
            strBuilder.Append(xPos);
            strBuilder.Append(" YPos:");
            strBuilder.Append(yPos);
            strBuilder.Append(" Width:");
            strBuilder.Append(width);
            strBuilder.Append(" Height:");
            strBuilder.Append(height);
            strBuilder.Append(" Data:");
            strBuilder.Append(data);
            CommonFun.WriteLog(strBuilder.ToString(),false);
        }

    }
}
