// Stands in for SpreadsheetGear (the spreadsheet library of the Excel report path in frmTransmittal.ReadAndAddDocuments.cs):
// the types and members that code calls, handed on to ClosedXML. Worksheet indexes are 0-based, as the caller uses them.
using ClosedXML.Excel;

namespace SpreadsheetGear
{
    public enum FileFormat { OpenXMLWorkbook }

    public static class Factory
    {
        /// <summary>Opens a workbook file.</summary>
        public static IWorkbook GetWorkbook(string sFile) { return new Workbook(new XLWorkbook(sFile)); }
    }

    public interface IWorkbook
    {
        IWorksheets Worksheets { get; }
        void SaveAs(string sFile, FileFormat eFormat);
        void Close();
    }

    public interface IWorksheets
    {
        IWorksheet this[int iIndex] { get; }
        /// <summary>The sheet of that name, null when there is none.</summary>
        IWorksheet this[string sName] { get; }
    }

    public interface IWorksheet
    {
        /// <summary>All cells of the sheet; index it with an address ("B4", "A1:C3").</summary>
        IRange Cells { get; }
    }

    public interface IRange
    {
        IRange this[string sAddress] { get; }
        object Value { get; set; }
        IRange EntireRow { get; }
        /// <summary>Inserts as many rows (or, for part of a row, cells) as the range has, shifting the rest down.</summary>
        void Insert();
    }

    sealed class Workbook : IWorkbook, IWorksheets
    {
        readonly XLWorkbook oWb;
        public Workbook(XLWorkbook oWb) { this.oWb = oWb; }
        public IWorksheets Worksheets { get { return this; } }
        public IWorksheet this[int iIndex] { get { return new Worksheet(oWb.Worksheet(iIndex + 1)); } }
        public IWorksheet this[string sName] { get { IXLWorksheet oWs; return oWb.TryGetWorksheet(sName, out oWs) ? new Worksheet(oWs) : null; } }
        public void SaveAs(string sFile, FileFormat eFormat) { oWb.SaveAs(sFile); }
        public void Close() { oWb.Dispose(); }
    }

    sealed class Worksheet : IWorksheet
    {
        readonly IXLWorksheet oWs;
        public Worksheet(IXLWorksheet oWs) { this.oWs = oWs; }
        public IRange Cells { get { return new Range(oWs, oWs.Range(1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber), false); } }
    }

    sealed class Range : IRange
    {
        readonly IXLWorksheet oWs;
        readonly IXLRange oRange;
        readonly bool bEntireRow;
        public Range(IXLWorksheet oWs, IXLRange oRange, bool bEntireRow) { this.oWs = oWs; this.oRange = oRange; this.bEntireRow = bEntireRow; }
        public IRange this[string sAddress] { get { return new Range(oWs, oRange.Range(sAddress), false); } }
        public object Value
        {
            get { return oRange.FirstCell().Value; }
            set { foreach (IXLCell oCell in oRange.Cells(false)) { if (value is string) oCell.SetValue((string)value); else oCell.Value = value; } }
        }
        public IRange EntireRow
        {
            get { return new Range(oWs, oWs.Range(oRange.RangeAddress.FirstAddress.RowNumber, 1, oRange.RangeAddress.LastAddress.RowNumber, XLHelper.MaxColumnNumber), true); }
        }
        public void Insert()
        {
            if (bEntireRow) oWs.Row(oRange.RangeAddress.FirstAddress.RowNumber).InsertRowsAbove(oRange.RowCount());
            else oRange.InsertRowsAbove(oRange.RowCount());
        }
    }
}
