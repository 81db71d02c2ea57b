/*
 * Drives Excel through late-bound COM calls: the application is created from its ProgID and every
 * property and method is reached by reflection's InvokeMember, so no Excel interop assembly is
 * referenced. State lives in three fields, the application, the open workbook and its active
 * sheet, which each call reads and some calls replace. Callers must call StartExcel first, then
 * OpenWorkbook, optionally SetActiveSheet, and only then write ranges, add validation, copy rows,
 * print or save, ending with QuitApplication. Each operation catches its own exceptions, puts the
 * text in the ref error string and returns a ReturnCodes value instead of throwing.
 */
using System;
using System.Reflection;
using System.IO;
using WMsg;


namespace Transmittal
{
    /// <summary>
    /// Wraps one Excel instance and at most one workbook at a time; the object fields are untyped
    /// because every member access goes through InvokeMember.
    /// </summary>
    class WrenchExcelLink
    {
        /// <summary>
        /// Excel application object; null until StartExcel succeeds and again after
        /// QuitApplication.
        /// </summary>
        private Object moExcelApp = null;
        /// <summary>
        /// Workbook returned by Workbooks.Open; cleared at the start of every OpenWorkbook call so
        /// a failed open leaves no stale book behind.
        /// </summary>
        private Object moActiveBook = null;
        /// <summary>
        /// Sheet that SetRangeValue, ValidateData, Print and InsertCopiedCells act on; set on open
        /// and replaced by either SetActiveSheet overload.
        /// </summary>
        private Object moActiveSheet = null;


        /// <summary>
        /// WrenchExcelLink constructor
        /// </summary>
        public WrenchExcelLink()
        {
        }


        /// <summary>
        /// Categorize the public enum all in here to be used only
        /// on this class. We dont want to affect other classes
        /// </summary>

        #region Public enums
        public enum ReturnCodes
        {
            /// <summary>
            /// Every operation starts at Failure and moves to Success only after its last COM call
            /// returns, so callers should compare against Success.
            /// </summary>
            Success = 1,
            Failure = -1,
            NoWorksheet = 0
        }

        /// <summary>
        /// These values are handed to Excel as plain numbers through late binding, so each must
        /// match the numbering Excel uses for the same setting.
        /// </summary>
        public enum XlLineStyle
        {
            xlLineStyleNone = -4142,
            xlDouble = -4119,
            xlDot = -4118,
            xlDash = -4115,
            xlContinuous = 1,
            xlDashDot = 4,
            xlDashDotDot = 5,
            xlSlantDashDot = 13
        }

        public enum XlBorderWeight
        {
            xlMedium = -4138,
            xlHairline = 1,
            xlThin = 2,
            xlThick = 4
        }

        public enum XlColorIndex
        {
            xlColorIndexNone = -4142,
            xlColorIndexAutomatic = -4105
        }

        public enum XlPattern
        {
            xlPatternVertical = -4166,
            xlPatternUp = -4162,
            xlPatternNone = -4142,
            xlPatternHorizontal = -4128,
            xlPatternGray75 = -4126,
            xlPatternGray50 = -4125,
            xlPatternGray25 = -4124,
            xlPatternDown = -4121,
            xlPatternAutomatic = -4105,
            xlPatternSolid = 1,
            xlPatternChecker = 9,
            xlPatternSemiGray75 = 10,
            xlPatternLightHorizontal = 11,
            xlPatternLightVertical = 12,
            xlPatternLightDown = 13,
            xlPatternLightUp = 14,
            xlPatternGrid = 15,
            xlPatternCrissCross = 16,
            xlPatternGray16 = 17,
            xlPatternGray8 = 18
        }

        public enum FontColorIndex
        {
            FtColorIndexPaleBlue = 37,
            FtColorIndexLightBlue = 41,
            FtColorIndexWhite = 2,
            FtColorIndexGrey = 15,
            FtColorIndexNone = 0
        }
        /// <summary>
        /// Passed as the first argument of Validation.Add in ValidateData, choosing what kind of
        /// rule Excel applies to the range.
        /// </summary>
        public enum XlDVType
        {
            xlValidateInputOnly = 0,
            xlValidateWholeNumber = 1,
            xlValidateDecimal = 2,
            xlValidateList = 3,
            xlValidateDate = 4,
            xlValidateTime = 5,
            xlValidateTextLength = 6,
            xlValidateCustom = 7
        }

        /// <summary>
        /// Passed as the second argument of Validation.Add; controls whether Excel blocks, warns
        /// about or only reports an entry that breaks the rule.
        /// </summary>
        public enum XlDVAlertStyle
        {
            xlValidAlertStop = 1,
            xlValidAlertWarning = 2,
            xlValidAlertInformation = 3
        }

        /// <summary>
        /// Passed as the third argument of Validation.Add; only affects rule types that compare
        /// against Formula1 and Formula2.
        /// </summary>
        public enum XlFormatConditionOperator
        {
            xlBetween = 1,
            xlNotBetween = 2,
            xlEqual = 3,
            xlNotEqual = 4,
            xlGreater = 5,
            xlLess = 6,
            xlGreaterEqual = 7,
            xlLessEqual = 8 
        }
        public enum SaveMode
        {
            Save = 1,
            Abandon = 2
        }

        public enum ShowMode
        {
            Visible = 1,
            Invisible = 0
        }

        #endregion Public enums






        #region Public function
        /// <summary>
        /// Start the excel process
        /// </summary>
        /// <param name="viShowMode">Indicates if excel will show on the screen</param>
        /// <returns></returns>
        public ReturnCodes StartExcel(ShowMode viShowMode, ref string rsErr)
        {
            // Stays Failure unless both the creation and the Visible call finish without throwing.
            ReturnCodes ret_code = ReturnCodes.Failure;
            try
            {
                // A second call reuses the running instance and only changes its visibility.
                if (moExcelApp == null)
                {
                    // GetTypeFromProgID gives null when Excel is not registered; CreateInstance
                    // then throws, and the catch turns that into the returned error text.
                    Type oRealExcelType = Type.GetTypeFromProgID("Excel.Application");
                    moExcelApp = Activator.CreateInstance(oRealExcelType);
                }

                Object[] oArgs;
                if (viShowMode == ShowMode.Visible)
                {
                    oArgs = new Object[] { true };
                }
                else
                {
                    oArgs = new Object[] { false };
                }

                
                // Visible is set on every call, including reuse, so the same instance can be shown
                // or hidden later by calling StartExcel again.
                moExcelApp.GetType().InvokeMember("Visible",
                                                    BindingFlags.SetProperty,
                                                    null,
                                                    moExcelApp,
                                                    oArgs);

                ret_code = ReturnCodes.Success;
            }
            catch (Exception e)
            {
                rsErr = e.Message;
            }

            return ret_code;

        }


        /// <summary>
        /// Opens a workbook and retrieves its active worksheet
        /// Public usage only
        /// </summary>
        /// <param name="vsPath">Excel template full path</param>
        /// <param name="rsErr">Error message sent back to caller</param>
        /// <returns></returns>
        public ReturnCodes OpenWorkbook(string vsPath, ref string rsErr)
        {
            ReturnCodes ret_code = ReturnCodes.Failure;
            Object oWkbooks = null;

            try
            {
                // Clearing both handles first means that after any failure the range and sheet
                // methods refuse to run instead of touching the previous workbook.
                moActiveBook = null;
                moActiveSheet = null;

                if (moExcelApp != null)
                {
                    // Checking the file here returns a readable message instead of the COM error
                    // Excel would raise for a missing path.
                    if (File.Exists(vsPath))
                    {
                        oWkbooks = moExcelApp.GetType().InvokeMember("Workbooks"
                                                , BindingFlags.GetProperty
                                                , null
                                                , moExcelApp
                                                , null);
                        Object[] oArgs = new Object[] { vsPath };
                        // Open receives only the path, so every other open option keeps Excel's
                        // default.
                        moActiveBook = oWkbooks.GetType().InvokeMember("Open"
                                                            , BindingFlags.InvokeMethod
                                                            , null
                                                            , oWkbooks
                                                            , oArgs);

                        if (moActiveBook != null)
                        {
                            // The sheet that was active when the file was saved becomes the
                            // working sheet until SetActiveSheet picks another.
                            moActiveSheet = moActiveBook.GetType().InvokeMember("ActiveSheet"
                                                                    , BindingFlags.GetProperty
                                                                    , null
                                                                    , moActiveBook
                                                                    , null);

                            ret_code = ReturnCodes.Success;
                        }
                        else
                        {
                            rsErr = MsgManager.GetMessage("M_6042");
                        }
                    }
                    else
                    {
                        rsErr = MsgManager.GetMessage("M_6955");
                    }
                }
                else
                {
                    rsErr = MsgManager.GetMessage("M_6406");
                }
            }
            catch (Exception e)
            {
                rsErr = e.Message;
            }

            return ret_code;
        }


        /// <summary>
        /// Sets a range value
        /// Public usage only
        /// </summary>
        /// <param name="vsRange">Range name</param>
        /// <param name="voValue">Value to be set</param>
        /// <returns></returns>
        public ReturnCodes SetRangeValue(string vsRange, object voValue, ref string rsErr)
        {
            ReturnCodes ret_code = ReturnCodes.Failure;
            Object[] oArgs;
            Object oRange = null;

            try
            {
                if (moExcelApp != null && moActiveBook != null && moActiveSheet != null)
                {
                    // Range(Cell1, Cell2) with Cell2 omitted, so vsRange may be a single address
                    // such as "B3", an area such as "A1:C4" or a defined name.
                    oArgs = new Object[2] { vsRange, Missing.Value };
                    oRange = moActiveSheet.GetType().InvokeMember("Range",
                                                    BindingFlags.GetProperty,
                                                    null,
                                                    moActiveSheet,
                                                    oArgs);

                    oArgs = null;
                    oArgs = new object[] { voValue };
                    // Writing Value to a multi-cell area puts the same value in every cell of it.
                    oRange.GetType().InvokeMember("Value", BindingFlags.SetProperty, null, oRange, oArgs);

                    ret_code = ReturnCodes.Success;
                }
                else
                {
                    rsErr = MsgManager.GetMessage("M_5647");
                }
            }
            catch (Exception e)
            {
                rsErr = e.Message;
            }

            return ret_code;
        }



        /// <summary>
        /// Saves the workbook
        /// Public usage only
        /// </summary>
        /// <param name="vsPath">File name to save as</param>
        /// <param name="rsErr">Error message sent back to caller</param>
        /// <returns></returns>
        public ReturnCodes SaveWorkbook(string vsPath, ref string rsErr)
        {
            ReturnCodes ret_code = ReturnCodes.Failure;
            try
            {
                Object oPath = null;

                if (moActiveBook != null)
                {
                    // An empty path means save in place; this only works for a workbook that
                    // already lives on disk, whose Path property is non-empty.
                    if (vsPath == string.Empty)
                    {
                        // Path is the folder only; FullName, used in GetPath, also includes the
                        // file name.
                        oPath = moActiveBook.GetType().InvokeMember("Path",
                                                                                BindingFlags.GetProperty,
                                                                                null,
                                                                                moActiveBook,
                                                                                null);
                        if (oPath != null && oPath.ToString() != string.Empty)
                        {
                            moActiveBook.GetType().InvokeMember("Save",
                                                   BindingFlags.InvokeMethod,
                                                   null,
                                                   moActiveBook,
                                                   null);

                            ret_code = ReturnCodes.Success;
                        }
                        else
                        {
                            rsErr = MsgManager.GetMessage("M_7051");
                        }
                    }
                    else
                    {
                        // SaveAs gets only the target name, so Excel picks the file format and the
                        // workbook then refers to the new file.
                        Object[] oArgs = { vsPath };


                        // Save the active workbook

                        moActiveBook.GetType().InvokeMember("SaveAs",
                                               BindingFlags.InvokeMethod,
                                               null,
                                               moActiveBook,
                                               oArgs);

                        ret_code = ReturnCodes.Success;
                    }
                }
                else
                {
                    rsErr = MsgManager.GetMessage("M_6452");
                }


            }
            catch (Exception e)
            {
                rsErr = e.Message;
            }

            return ret_code;
        }


        /// <summary>
        /// Retrieves the file path of the active workbook
        /// Public usage only
        /// </summary>
        /// <param name="rsPath">Path set by this function</param>
        /// <param name="rsErr">Error message sent back to caller</param>
        /// <returns></returns>
        public ReturnCodes GetPath(ref string rsPath, ref string rsErr)
        {
            ReturnCodes ret_code = ReturnCodes.Failure;
            try
            {
                Object oPath = null;

                if (moActiveBook != null)
                {
                    // FullName gives folder plus file name, e.g. a book opened from a folder
                    // "C:\\Out" as "T.xlsx" yields "C:\\Out\\T.xlsx".
                    oPath = moActiveBook.GetType().InvokeMember("FullName",
                                                                                BindingFlags.GetProperty,
                                                                                null,
                                                                                moActiveBook,
                                                                                null);
                    if (oPath != null && oPath.ToString() != string.Empty)
                    {
                        rsPath = oPath.ToString();
                        ret_code = ReturnCodes.Success;
                    }
                    else
                    {
                        rsErr = MsgManager.GetMessage("M_7051");
                    }
                }
                else
                {
                    rsErr = MsgManager.GetMessage("M_6452");
                }


            }
            catch (Exception e)
            {
                rsErr = e.Message;
            }

            return ret_code;
        }



        /// <summary>
        /// Sets the current sheet to be active
        /// Public usage only
        /// </summary>
        /// <param name="vsSheet">Sheet to be accesed</param>
        /// <param name="rsErr">Error message sent back to caller</param>
        /// <returns></returns>
        public ReturnCodes SetActiveSheet(string vsSheet, ref string rsErr)
        {
            ReturnCodes ret_code = ReturnCodes.Failure;
            Object[] oArgs = null;
            Object oSheets = null;
            try
            {
                // With no workbook open this overload returns Failure without setting rsErr.
                if (moActiveBook != null)
                {
                    oArgs = new Object[] { vsSheet };
                    // Worksheets with a name argument returns that one sheet; an unknown name
                    // throws and ends up in rsErr.
                    oSheets = moActiveBook.GetType().InvokeMember("Worksheets",
                                                                    BindingFlags.GetProperty,
                                                                    null,
                                                                    moActiveBook,
                                                                    oArgs);

                    oSheets.GetType().InvokeMember("Activate",
                                                    BindingFlags.InvokeMethod,
                                                    null,
                                                    oSheets,
                                                    null);

                    // Re-reading ActiveSheet after Activate points moActiveSheet at the newly
                    // chosen sheet for later range calls.
                    moActiveSheet = moActiveBook.GetType().InvokeMember("ActiveSheet",
                                                                    BindingFlags.GetProperty,
                                                                    null,
                                                                    moActiveBook,
                                                                    null);

                    ret_code = ReturnCodes.Success;
                }
            }
            catch (Exception e)
            {
                rsErr = e.Message;
            }

            return ret_code;
        }


        /// <summary>
        /// Sets the sheet with the given number to be active
        /// Public usage only
        /// </summary>
        /// <param name="viSheet">Sheet number to set. If not specified, it will set the first one</param>
        /// <param name="rsErr">Error message sent back to caller</param>
        /// <returns></returns>
        public ReturnCodes SetActiveSheet(int viSheet, ref string rsErr)
        {
            ReturnCodes ret_code = ReturnCodes.Failure;
            Object[] oArgs = null;
            Object oSheets = null;
            try
            {
                if (moActiveBook != null)
                {
                    // Excel sheet indexes start at 1, so zero or negative input falls back to the
                    // first sheet: 0 becomes 1, and -3 also becomes 1; an index past the last
                    // sheet throws instead.
                    if (viSheet <= 0) viSheet = 1;

                    oArgs = new Object[] { viSheet };
                    oSheets = moActiveBook.GetType().InvokeMember("Worksheets",
                                                                    BindingFlags.GetProperty,
                                                                    null,
                                                                    moActiveBook,
                                                                    oArgs);

                    oSheets.GetType().InvokeMember("Activate",
                                                    BindingFlags.InvokeMethod,
                                                    null,
                                                    oSheets,
                                                    null);

                    // As in the name overload, the working sheet is refreshed only after Activate
                    // has succeeded.
                    moActiveSheet = moActiveBook.GetType().InvokeMember("ActiveSheet",
                                                                    BindingFlags.GetProperty,
                                                                    null,
                                                                    moActiveBook,
                                                                    null);

                    ret_code = ReturnCodes.Success;
                }
            }
            catch (Exception e)
            {
                rsErr = e.Message;
            }

            return ret_code;
        }
        
        
        
        /// <summary>
        /// Close the excel application
        /// Public usage only
        /// </summary>
        /// <returns></returns>
        public ReturnCodes QuitApplication(ref string rsErr)
        {
            ReturnCodes ret_code = ReturnCodes.Failure;
            try
            {
                if(moExcelApp != null)
                {
                    // Quit closes Excel without a save here; save through SaveWorkbook first if
                    // the changes are needed.
                    moExcelApp.GetType().InvokeMember("Quit"
                                                , BindingFlags.InvokeMethod
                                                , null
                                                , moExcelApp
                                                , null );
                    ret_code = ReturnCodes.Success;

                    // All three handles are dropped together, so a later call must start again
                    // with StartExcel and OpenWorkbook.
                    moExcelApp = null;
                    moActiveBook = null;
                    moActiveSheet = null;

                    // Collecting and waiting for finalizers releases the COM wrappers of the
                    // dropped handles now rather than at some later collection.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();

                }
                else
                {
                    rsErr = MsgManager.GetMessage("M_6453");
                }
            }
            catch (Exception e)
            {
                rsErr = e.Message;
            }

            return ret_code;
        }



        /// <summary>
        /// Validates a data range
        /// </summary>
        /// <param name="vsRange">Range name</param>
        /// <param name="oDataValidate">Data validator instance</param>
        /// <returns></returns>
        public ReturnCodes ValidateData(string vsRange, Validation oDataValidate, ref string rsErr)
        {
            ReturnCodes ret_code = ReturnCodes.Failure;
            Object[] oArgs;
            Object oRange = null;
            Object oValidation = null;

            try
            {
                // A null vsRange makes Length throw, which the catch reports; an empty one takes
                // the else branch and returns Failure.
                if (moExcelApp != null && moActiveBook != null && moActiveSheet != null && vsRange.Length > 0)
                {
                    oArgs = new object[] { vsRange, Missing.Value };
                    oRange = moActiveSheet.GetType().InvokeMember("Range",
                                                    BindingFlags.GetProperty,
                                                    null,
                                                    moActiveSheet,
                                                    oArgs);

                    oArgs = null;
                    //Set the data format of the range
                    oArgs = new object[] { oDataValidate.NumberFormat };
                    // The number format is applied even when no validation rule follows; the
                    // default "@" formats the cells as text.
                    oRange.GetType().InvokeMember("NumberFormat", BindingFlags.SetProperty, null, oRange, oArgs);

                    // An empty Formula1 means format only: the method returns Success without
                    // adding a validation rule.
                    if (oDataValidate.Formula1 != "")
                    {
                        //Set the validation criteria
                        oValidation = oRange.GetType().InvokeMember("Validation",
                                                        BindingFlags.GetProperty,
                                                        null,
                                                        oRange,
                                                        null);

                        oArgs = null;
                        // The order is the one Validation.Add expects: type, alert style,
                        // operator, Formula1, Formula2; Formula2 defaults to Type.Missing so it is
                        // omitted.
                        oArgs = new object[] {  oDataValidate.DataValidateType,
                                                oDataValidate.DataValidateAlertStyle,
                                                oDataValidate.FormatConditionOperator,
                                                oDataValidate.Formula1,
                                                oDataValidate.Formula2};

                        oValidation.GetType().InvokeMember("Add",
                                                    BindingFlags.InvokeMethod,
                                                    null, 
                                                    oValidation,
                                                    oArgs);

                        oArgs = null;
                        oArgs = new object[] {oDataValidate.IgnoreBlank};
                        // The remaining properties can only be set after Add, because they belong
                        // to the rule that Add creates.
                        oValidation.GetType().InvokeMember("IgnoreBlank", BindingFlags.SetProperty, null, oValidation, oArgs);

                        oArgs = null;
                        oArgs = new object[] { oDataValidate.InCellDropdown };
                        oValidation.GetType().InvokeMember("InCellDropdown", BindingFlags.SetProperty, null, oValidation, oArgs);

                        oArgs = null;
                        oArgs = new object[] { oDataValidate.InputTitle };
                        oValidation.GetType().InvokeMember("InputTitle", BindingFlags.SetProperty, null, oValidation, oArgs);

                        oArgs = null;
                        oArgs = new object[] { oDataValidate.InputMessage };
                        oValidation.GetType().InvokeMember("InputMessage", BindingFlags.SetProperty, null, oValidation, oArgs);

                        oArgs = null;
                        oArgs = new object[] { oDataValidate.ErrorTitle };
                        oValidation.GetType().InvokeMember("ErrorTitle", BindingFlags.SetProperty, null, oValidation, oArgs);

                        oArgs = null;
                        oArgs = new object[] { oDataValidate.ErrorMessage };
                        oValidation.GetType().InvokeMember("ErrorMessage", BindingFlags.SetProperty, null, oValidation, oArgs);

                        oArgs = null;
                        oArgs = new object[] { oDataValidate.ShowError };
                        oValidation.GetType().InvokeMember("ShowError", BindingFlags.SetProperty, null, oValidation, oArgs);
                    }

                    ret_code = ReturnCodes.Success;
                }
                else
                {
                    rsErr = MsgManager.GetMessage("M_5647");
                }
            }
            catch (Exception e)
            {
                rsErr = e.Message;
            }

            return ret_code;
        }
        
        
        /// <summary>
        /// A class for data validation
        /// </summary>
        public class Validation
        {
            /// <summary>
            /// With this list type, Formula1 holds the allowed entries, e.g. "Yes,No" gives a
            /// dropdown with those two choices.
            /// </summary>
            public XlDVType DataValidateType = XlDVType.xlValidateList;
            public XlDVAlertStyle DataValidateAlertStyle = XlDVAlertStyle.xlValidAlertInformation;
            public XlFormatConditionOperator FormatConditionOperator = XlFormatConditionOperator.xlEqual;
            /// <summary>
            /// Left empty, ValidateData sets only NumberFormat and adds no rule.
            /// </summary>
            public string Formula1 = string.Empty;
            /// <summary>
            /// Type.Missing tells Excel the second formula is not supplied; set it only for
            /// operators such as xlBetween that need two bounds.
            /// </summary>
            public Object Formula2 = Type.Missing;
            public bool IgnoreBlank = true;
            public bool InCellDropdown = true;
            public string InputTitle = string.Empty;
            public string InputMessage = string.Empty;
            public string ErrorTitle = string.Empty;
            public string ErrorMessage = string.Empty;
            public bool ShowError = true;
            /// <summary>
            /// Applied to the range before any rule is added, whether or not Formula1 is set.
            /// </summary>
            public string NumberFormat = "@";
        }
        
        
        /// <summary>
        /// Send a sheet to a printer using default printer settings
        /// </summary>
        /// <returns></returns>
        public ReturnCodes Print(ref string rsErr)
        {
            ReturnCodes ret_code = ReturnCodes.Failure;
            Object[] args = null;
            try
            {
                if (moExcelApp != null && moActiveBook != null && moActiveSheet != null)
                {
                    // PrintOut is called with eight omitted arguments, so every print option keeps
                    // its default and the whole active sheet goes to the default printer.
                    args = new Object[8];
                    args[0] = Type.Missing;
                    args[1] = Type.Missing;
                    args[2] = Type.Missing;
                    args[3] = Type.Missing;
                    args[4] = Type.Missing;
                    args[5] = Type.Missing;
                    args[6] = Type.Missing;
                    args[7] = Type.Missing;
                    moActiveSheet.GetType().InvokeMember("PrintOut"
                                                    , BindingFlags.InvokeMethod
                                                    , null
                                                    , moActiveSheet
                                                    , args);
                    ret_code = ReturnCodes.Success;
                }
                else
                {
                    rsErr = MsgManager.GetMessage("M_5647");
                }
            }
            catch(Exception e)
            {
                rsErr = e.Message;

            }

            return ret_code;
        }
        
        /// <summary>
        /// Inserts a copied cell's row
        /// </summary>
        /// <returns></returns>
        public ReturnCodes InsertCopiedCells(bool bInsertRow, string vsRange, ref string rsErr)
        {
            ReturnCodes ret_code = ReturnCodes.Failure;
            Object[] oArgs;
            Object oRange = null;
            Object oRows = null;
            try
            {
                if (moExcelApp != null && moActiveBook != null && moActiveSheet != null)
                {
                    oArgs = new Object[2] { vsRange, Missing.Value };
                    oRange = moActiveSheet.GetType().InvokeMember("Range",
                                                    BindingFlags.GetProperty,
                                                    null,
                                                    moActiveSheet,
                                                    oArgs);

                    // EntireRow widens the range to whole rows, e.g. "B5" becomes row 5 and
                    // "A2:C3" becomes rows 2 to 3.
                    oRows = oRange.GetType().InvokeMember("EntireRow",
                                                     BindingFlags.GetProperty,
                                                     null,
                                                     oRange,
                                                     null);

                    // Copy puts the rows on the clipboard; the insert below depends on that
                    // pending copy.
                    oRows.GetType().InvokeMember("Copy",
                                                    BindingFlags.InvokeMethod,
                                                    null,
                                                    oRows,
                                                    null);
                    if (bInsertRow)
                    {
                        // Insert on the same rows while a copy is pending inserts a duplicate of
                        // them above the original, which moves down; with bInsertRow false the
                        // rows are only copied.
                        oRows.GetType().InvokeMember("Insert", 
                                                        BindingFlags.InvokeMethod, 
                                                        null, 
                                                        oRows, 
                                                        null);
                    }
                    ret_code = ReturnCodes.Success;
                }
                else
                {
                    rsErr = MsgManager.GetMessage("M_5647");
                }

            }
            catch (Exception e)
            {
                rsErr = e.Message;
            }

            return ret_code;
        }
        
        /// <summary>
        /// Executes a Macro in a workbook
        /// </summary>
        /// <returns></returns>
        public ReturnCodes RunMacro(string vsMacroName, ref string rsErr)
        {
            ReturnCodes ret_code = ReturnCodes.Failure;
            // One element only: the macro name, so macros that need arguments cannot be called
            // this way.
            Object[] oArgs = new Object[1];
            try
            {
                // With no Excel instance this returns Failure without setting rsErr.
                if (moExcelApp != null)
                {
                    oArgs[0] = vsMacroName;
                    moExcelApp.GetType().InvokeMember("Run"
                                                , BindingFlags.InvokeMethod
                                                , null
                                                , moExcelApp
                                                ,  oArgs );

                    ret_code = ReturnCodes.Success;
                }
            }
            catch (Exception e)
            {
                // Excel's own error text is appended after a prefix message so the caller sees
                // both.
                rsErr = MsgManager.GetMessage("M_7358") + e.Message;
            }

            return ret_code;

        }


        #endregion Public function

    }
}
