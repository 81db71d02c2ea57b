/*
 * Writes values into an Excel workbook through a WrenchExcelLink object and checks whether a
 * container name is one of ten built-in file property names. Each method returns 1 on success or
 * -1 on failure, and on failure puts a message into its ref error string. A caught exception jumps
 * to the CATCH_ERR label, which skips the line that sets the success code. Writing an attribute
 * value first activates the named sheet and only then writes the range, so a failed sheet switch
 * means no write is attempted. The FieldType constants give the three kinds of target an int code
 * each.
 */
using System;
using WMsg;


namespace Transmittal
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal to its assembly, and its
    /// methods are private to it.
    /// </summary>
    class ExcelInterface
    {
        /// <summary>
        /// Each ExcelInterface creates its own link object here, and Excel_SetValue_Attributes uses
        /// it for both the sheet switch and the range write.
        /// </summary>
        WrenchExcelLink oExcel = new WrenchExcelLink();


        //******************************************************************
        //
        // Constructor            
        //
        //******************************************************************
        public ExcelInterface()
        {
        }




        //----------------------------------------------------------------
        //
        // Excel_SetValue_Attributes
        // Description : Set Excel Value from database
        // 
        //
        // vsLocation      : Specified File Name
        // vsContainer     : Target Location
        // vsValue         : Assigning Value
        // rsErr           : Error Message
        //
        //  Return
        //      -1          : Fail
        //       1          : Success
        //       
        //
        //---------------------------------------------------------------- 

        int Excel_SetValue_Attributes(
                string vsLocation,
                string vsContainer,
                string vsValue,
                ref string rsErr)
        {
            // The result starts at -1, so any path that jumps to CATCH_ERR returns failure; only
            // reaching the assignment after the try block yields 1.
            int iRet = -1;
            string ssRet = string.Empty;

            // Each non-Success code from the link becomes an exception that carries the link's own
            // message from ssRet, so one catch block handles both kinds of failure. Because the
            // sheet call comes first, a failure there means SetRangeValue is never called.
            try
            {
                //----------------------------------------------
                // 1. Get Active Sheet
                //----------------------------------------------
                if (oExcel.SetActiveSheet(vsLocation, ref ssRet)
                    != WrenchExcelLink.ReturnCodes.Success)
                    throw new Exception("Failed to retrieve the sheet. Error : " + ssRet);

                //----------------------------------------------
                // 2. Setting into Excel Container
                //----------------------------------------------                
                if (oExcel.SetRangeValue(vsContainer, vsValue, ref ssRet)
                    != WrenchExcelLink.ReturnCodes.Success)
                    throw new Exception("Failed to writing Value. ERROR : " + ssRet);
            }
            catch (Exception exc)
            {
                // rsErr is written only on failure, so after a successful call the caller's string
                // keeps whatever it held before.
                rsErr = exc.Message;
                goto CATCH_ERR;
            }

            // Reached only when both link calls returned Success; for example, a valid sheet name
            // plus a writable range gives 1 here.
            iRet = 1;
        CATCH_ERR:
            return iRet;
        }

        //----------------------------------------------------------------
        //
        // Excel_SetValue_CustomFileProperties
        // Description : Set Excel Value from database
        // 
        //
        // vsContainer     : Target Location
        // vsValue         : Assigning Value
        // rsErr           : Error Message
        //
        //  Return
        //      -1          : Fail
        //       1          : Success
        //       
        //
        //---------------------------------------------------------------- 
        int Excel_SetValue_CustomFileProperties(
                        string vsContainer,
                        string vsValue,
                        ref string rsErr)
        {
            int iExists = 1;
            int iRet = -1;

            try
            {
            }
            catch (Exception exc)
            {
                rsErr = exc.Message;
                goto CATCH_ERR;
            }

            if (iExists == 0)   // Setting Fail Case
            {
                rsErr = MsgManager.GetMessage("M_6990"); //INVALID_TAGNAME
            }
            else
                iRet = 1;      // Setting Success Case


        CATCH_ERR:
            return iRet;
        }

        //----------------------------------------------------------------
        //
        // Excel_ValidateValue_FileProperties
        // Description : Validate File Properties
        // 
        //
        // vsContainer     : Target Location
        // riTargetExits   : Target Container Exists
        // rsErr           : Error Message
        //
        //  Return
        //      -1          : Fail
        //       1          : Success
        //       
        //
        //---------------------------------------------------------------- 

        int Excel_ValidateValue_FileProperties(
                string vsContainer,
                ref int riTargetExits,
                ref string rsErr)
        {

            // iValid stays 1 unless the default branch of the switch below clears it, and that
            // flag alone decides between success and the invalid-name message.
            int iValid = 1;
            int iRet = -1;


            try
            {
                // The match is exact and case-sensitive against ten names: "Author" sets
                // riTargetExits to 1 and the method returns 1, while "author" or a null string
                // falls to default. Every branch assigns riTargetExits, so the caller's value is
                // always overwritten.
                switch (vsContainer)
                {
                    case "Application":
                        riTargetExits = 1; // Target Container Exits
                        break;
                    case "Author":
                        riTargetExits = 1; // Target Container Exits
                        break;
                    case "Comments":
                        riTargetExits = 1; // Target Container Exits
                        break;
                    case "FullName":
                        riTargetExits = 1; // Target Container Exits
                        break;
                    case "Name":
                        riTargetExits = 1; // Target Container Exits
                        break;
                    case "Path":
                        riTargetExits = 1; // Target Container Exits
                        break;
                    case "RevisionNumber":
                        riTargetExits = 1; // Target Container Exits
                        break;
                    case "Subject":
                        riTargetExits = 1; // Target Container Exits
                        break;
                    case "Title":
                        riTargetExits = 1; // Target Container Exits
                        break;
                    case "WriteReservedBy":
                        riTargetExits = 1; // Target Container Exits
                        break;
                    default:
                        riTargetExits = 0; // Target Container Not Exists
                        iValid = 0;
                        break;
                }



            }
            catch (Exception exc)
            {
                rsErr = exc.Message;
                goto CATCH_ERR;
            }

            // An unknown name leaves the return value at -1, riTargetExits at 0 and rsErr set to
            // message M_6990 from MsgManager.
            if (iValid == 0)   // Setting Fail Case
            {
                rsErr = MsgManager.GetMessage("M_6990"); //INVALID_TAGNAME
            }
            else
                iRet = 1;      // Setting Success Case


            CATCH_ERR:
            return iRet;

        }


        //----------------------------------------------------------------
        //
        // Excel_ValidateValue_CustomFileProperties
        // Description : Validate From CustomFileProperties
        // 
        //
        // vsContainer     : Target Location
        // riTargetExists  : Target Container Exists
        // rsErr           : Error Message
        //
        //  Return
        //      -1          : Fail
        //       1          : Success
        //       
        //
        //---------------------------------------------------------------- 

        int Excel_ValidateValue_CustomFileProperties(
                string vsContainer,
                ref int riTargetExists,
                ref string rsErr)
        {

            int iValid = 1;
            int iRet = -1;


            try
            {
            }
            catch (Exception exc)
            {
                rsErr = exc.Message;
                goto CATCH_ERR;
            }

            if (iValid == 0)   // Setting Fail Case
            {
                rsErr = MsgManager.GetMessage("M_6990"); //INVALID_TAGNAME
            }
            else
            {
                riTargetExists = 1;
                iRet = 1;      // Setting Success Case
            }


            CATCH_ERR:
            return iRet;

        }


   

        // 0 : Attribute Value CASE
        public static class FieldType{
            /// <summary>
            /// Each kind of target gets a distinct int, numbered from 0, so a caller can pass or
            /// switch on the kind as a plain integer.
            /// </summary>
            public const int AttributeValue = 0;
            public const int FileProperties = 1;
            public const int CustomFileProperties = 2;
        }
    }
}
