/*
 * Sends notification mail for a submittal through the mail gateway, in a class that derives from
 * the gateway submittal class and keeps the shared Tools object. SendSubmittalMail first reads the
 * submittal header and recipient details. It then picks the subject and body text for the
 * requested operation and fills the send-mail schema from cMail.GetSchema. That schema has one
 * INPUT_MAIN row per mail, and internal or external recipient rows are tied to their mail by
 * PROCESS_ID. After a successful send, and only when the returned data carries MAIL_ID values, it
 * queues an asynchronous send/receive record for each mail, then returns 1; otherwise it returns
 * -1 with rsErr describing the failure where one is known.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Transmittal
{
    public class cSubmittal : Nucleus_GateWay.cSubmittal
    {
        /// <summary>
        /// Tools instance handed in by the caller; it builds the gateway mail and submittal
        /// objects, supplies the sender name at the end of generated messages, and receives error
        /// logs.
        /// </summary>
        Shared.Tools oTools;

        /// <summary>
        /// Hands the same Tools reference to the base constructor, then stores it for this class's
        /// own use.
        /// </summary>
        public cSubmittal(ref Shared.Tools roTools) : base(ref roTools)
        {
            try
            {
                oTools = roTools;
            }
            catch (Exception e)
            {
                // A failure while logging is swallowed so that the original exception is the one
                // rethrown.
                try { oTools.ErrorLog(e.ToString(), e.Message, "", "cSubmittal", "Submittal"); }
                catch { }
                throw e;
            }
        }

        /// <summary>
        /// Returns 1 when the gateway accepts the mail or reports SenderOffnet, otherwise -1. Only
        /// SEND and COMPLETE_SUBMITTAL build any mail; any other operation sets rsErr and returns
        /// -1, because loDataSend then has no tables. A non-empty sSub or sMsg replaces the
        /// generated subject or body, but only for the main SEND mail.
        /// </summary>
        public int SendSubmittalMail(int iSubmittalId, Shared.NucleusEnumerators.Submittal.Operations eOperation, string sMsg, string sSub, ref string rsErr)
        {
            // Stays -1 on every early return and in the catch block; only the end of a completed
            // send sets it to 1.
            int iRetVal = -1;
            Nucleus_GateWay.cMail oMail = new Nucleus_GateWay.cMail(ref oTools);
            // Submittal data is read through a new gateway instance sharing the same Tools object.
            Nucleus_GateWay.cSubmittal oNgSub = new Nucleus_GateWay.cSubmittal(ref oTools);
            Shared.NucleusEnumerators.ReturnCode_Nucleus iRetCode = Shared.NucleusEnumerators.ReturnCode_Nucleus.Error;
            List<Shared.NucleusEnumerators.Submittal.SubmittalProperties> loPropsToGet = new List<Shared.NucleusEnumerators.Submittal.SubmittalProperties>();
            DataSet loSubmittalInfo = new DataSet();
            DataSet loDataSend = new DataSet();
            DataRow loRow;
            DataRow[] larrRows;
            string[] larrErr = null;
            int iMailHistID = -1;
            // Never reassigned, so the follow-up record step runs after every successful send.
            bool bMailError = true; //flag for executing mail record send and recive asynchronously, after passing success/failure to user
            string lsSubmittalNo = string.Empty;
            string lsSubmittalDesc = string.Empty;
            string lsTransmittalNo = string.Empty;
            string lsSubject = string.Empty;
            string lsMessage = string.Empty;

            string lsRefSubject = string.Empty;
            string lsRefMessage = string.Empty;
            string lsOrderNo = string.Empty;

            try
            {

                // The result is read later as the SUBMITTAL_HEADER and RECIPIENT_DETAILS tables.
                loPropsToGet.Add(Shared.NucleusEnumerators.Submittal.SubmittalProperties.BACK_TO_BACK_DET);
                

                loPropsToGet.Add(Shared.NucleusEnumerators.Submittal.SubmittalProperties.RECIPIENTS);
                // When retrieval does not report SuccessRetrieve, nothing is sent and -1 is
                // returned with whatever rsErr the retrieval set.
                if (oNgSub.GetSubmittalDetails(iSubmittalId, loPropsToGet, ref loSubmittalInfo, ref rsErr) == Shared.NucleusEnumerators.ReturnCode_Nucleus.SuccessRetrieve)
                {
                    // If this guard fails, the number, description, transmittal and order strings
                    // stay empty and the generated texts contain blanks. RECIPIENT_DETAILS is
                    // still read below without a check.
                    if (loSubmittalInfo != null && loSubmittalInfo.Tables.Count > 1 && loSubmittalInfo.Tables["SUBMITTAL_HEADER"].Rows.Count > 0)
                    {
                        lsSubmittalNo = loSubmittalInfo.Tables["SUBMITTAL_HEADER"].Rows[0]["SUBMITTAL_REF_NO"].ToString();
                        lsSubmittalDesc = loSubmittalInfo.Tables["SUBMITTAL_HEADER"].Rows[0]["SUBMITTAL_DESC"].ToString();
                        lsTransmittalNo = loSubmittalInfo.Tables["SUBMITTAL_HEADER"].Rows[0]["EXT_AGENCY_TRN_NO"].ToString();
                        lsOrderNo = loSubmittalInfo.Tables["SUBMITTAL_HEADER"].Rows[0]["ORDER_NO"].ToString();

                        // A non-blank description is quoted and followed by a space, so "Submittal
                        // " + desc + "is available" gives "Submittal 'Pump layout' is available".
                        // A blank description gives "Submittal is available".
                        if(lsSubmittalDesc.Trim().Length > 0 )
                        {
                            lsSubmittalDesc = "'" + lsSubmittalDesc + "'" + " ";
                        }
                    }

                    switch (eOperation)
                    {
                        case Shared.NucleusEnumerators.Submittal.Operations.SEND:
                            // Only an exact empty string selects the generated subject; a null
                            // sSub is not equal to string.Empty and is copied through as the
                            // subject.
                            if (sSub == string.Empty)
                            {
                                 lsSubject = " Submittal "+ lsSubmittalNo + " is submitted for your perusal for the project "+ lsOrderNo;
                            }
                            else
                            {
                                lsSubject = sSub;
                            }
                            if (sMsg == string.Empty)
                            {
                                lsMessage = "Submittal "+ lsSubmittalDesc + "is available in your workspace for your Action.\nExternal Agency Transmittal Number    : " + lsTransmittalNo + "\nPlease register/download the same.\n\nRegards,\n" + oTools.UserName;
                                
                            }
                            
                            else
                            {
                                lsMessage = sMsg;
                            }

                            // Text for the second mail, which goes to recipients whose type is not
                            // TO. It is always generated, even when sSub or sMsg are supplied.
                            lsRefSubject = "Submittal "+ lsSubmittalNo + " has been sent for your Information.";
                            lsRefMessage = "Submittal "+ lsSubmittalDesc + "is available in your workspace for your Information.\nExternal Agency Transmittal Number    : " + lsTransmittalNo + "\nPlease register/download the same.\n\nRegards,\n" + oTools.UserName;
                            // The schema supplies the INPUT_MAIN and recipient tables filled
                            // below. A failure here returns -1 without copying larrErr into rsErr.
                            if (oMail.GetSchema(Shared.NucleusEnumerators.Mail.Operations.SEND_EMAIL, ref loDataSend, ref larrErr) != Shared.NucleusEnumerators.ReturnCode_Nucleus.SuccessRetrieve)
                                return iRetVal;
                            loRow = loDataSend.Tables["INPUT_MAIN"].NewRow();

                            // PROCESS_ID 1 links this main mail row to the recipient rows that
                            // also carry PROCESS_ID 1.
                            loRow["PROCESS_ID"] = 1;
                            loRow["SUBJECT"] = lsSubject;
                            loRow["MESSAGE"] = lsMessage;
                            loRow["OBJECT_ID"] = iSubmittalId;
                            loRow["OBJECT_TYPE"] = (int)Shared.NucleusEnumerators.Document.OBJECTS.SUBMITTAL;
                            loRow["PRIORITY"] = 0;
                            loRow["OPERATION_ID"] = (int)Shared.NucleusEnumerators.Mail.MailOperations.SUBMITTAL_WITH_ATTACHMENTS;

                            loDataSend.Tables["INPUT_MAIN"].Rows.Add(loRow);


                            // The filter uses the integer value of Recipient.TO. IS_WRENCH_USER=1
                            // picks internal users, who are addressed by login name.
                            larrRows = loSubmittalInfo.Tables["RECIPIENT_DETAILS"].Select("RECIPIENT_TYPE =" + ((int)Shared.NucleusEnumerators.Submittal.Recipient.TO).ToString() + " AND IS_WRENCH_USER=1");

                            if (larrRows.Length > 0)
                            {
                                for (int i = 0; i < larrRows.Length; i++)
                                {
                                    loRow = loDataSend.Tables["INPUT_MAIL_RECIPIENTS_INTERNAL"].NewRow();

                                    loRow["PROCESS_ID"] = 1;
                                    loRow["LOGIN_NAME"] = larrRows[i]["LOGIN_NAME"].ToString();
                                    loRow["MAIL_MODE"] = (int)Shared.NucleusEnumerators.Mail.Mode.TO;

                                    loDataSend.Tables["INPUT_MAIL_RECIPIENTS_INTERNAL"].Rows.Add(loRow);
                                }
                            }

                            // IS_WRENCH_USER=0 picks external recipients; their LOGIN_NAME value
                            // is written as the external mail address.
                            larrRows = loSubmittalInfo.Tables["RECIPIENT_DETAILS"].Select("RECIPIENT_TYPE =" + ((int)Shared.NucleusEnumerators.Submittal.Recipient.TO).ToString() + " AND IS_WRENCH_USER=0");

                            if (larrRows.Length > 0)
                            {
                                for (int i = 0; i < larrRows.Length; i++)
                                {
                                    loRow = loDataSend.Tables["INPUT_MAIL_RECIPIENTS_EXTERNAL"].NewRow();

                                    loRow["PROCESS_ID"] = 1;
                                    loRow["EXTERNAL_MAIL_ID"] = larrRows[i]["LOGIN_NAME"].ToString();
                                    loRow["MAIL_MODE"] = (int)Shared.NucleusEnumerators.Mail.Mode.TO;

                                    loDataSend.Tables["INPUT_MAIL_RECIPIENTS_EXTERNAL"].Rows.Add(loRow);
                                }
                            }

                            // The second mail is added only when at least one non-TO recipient
                            // exists. A submittal with only TO recipients therefore sends a single
                            // INPUT_MAIN row.
                            larrRows = loSubmittalInfo.Tables["RECIPIENT_DETAILS"].Select("RECIPIENT_TYPE <>" + ((int)Shared.NucleusEnumerators.Submittal.Recipient.TO).ToString());

                            if (larrRows.Length > 0)
                            {
                                loRow = loDataSend.Tables["INPUT_MAIN"].NewRow();

                                // Every recipient of this separate mail gets MAIL_MODE TO, even
                                // though none of them has recipient type TO.
                                loRow["PROCESS_ID"] = 2;
                                loRow["SUBJECT"] = lsRefSubject;
                                loRow["MESSAGE"] = lsRefMessage;
                                loRow["OBJECT_ID"] = iSubmittalId;
                                loRow["OBJECT_TYPE"] = (int)Shared.NucleusEnumerators.Document.OBJECTS.SUBMITTAL;
                                loRow["PRIORITY"] = 0;
                                loRow["OPERATION_ID"] = (int)Shared.NucleusEnumerators.Mail.MailOperations.SUBMITTAL_WITH_ATTACHMENTS;

                                loDataSend.Tables["INPUT_MAIN"].Rows.Add(loRow);


                                larrRows = loSubmittalInfo.Tables["RECIPIENT_DETAILS"].Select("RECIPIENT_TYPE <>" + ((int)Shared.NucleusEnumerators.Submittal.Recipient.TO).ToString() + " AND IS_WRENCH_USER=1");

                                if (larrRows.Length > 0)
                                {
                                    for (int i = 0; i < larrRows.Length; i++)
                                    {
                                        loRow = loDataSend.Tables["INPUT_MAIL_RECIPIENTS_INTERNAL"].NewRow();

                                        loRow["PROCESS_ID"] = 2;
                                        loRow["LOGIN_NAME"] = larrRows[i]["LOGIN_NAME"].ToString();
                                        loRow["MAIL_MODE"] = (int)Shared.NucleusEnumerators.Mail.Mode.TO;

                                        loDataSend.Tables["INPUT_MAIL_RECIPIENTS_INTERNAL"].Rows.Add(loRow);
                                    }
                                }

                                larrRows = loSubmittalInfo.Tables["RECIPIENT_DETAILS"].Select("RECIPIENT_TYPE <>" + ((int)Shared.NucleusEnumerators.Submittal.Recipient.TO).ToString() + " AND IS_WRENCH_USER=0");

                                if (larrRows.Length > 0)
                                {
                                    for (int i = 0; i < larrRows.Length; i++)
                                    {
                                        loRow = loDataSend.Tables["INPUT_MAIL_RECIPIENTS_EXTERNAL"].NewRow();

                                        loRow["PROCESS_ID"] = 2;
                                        loRow["EXTERNAL_MAIL_ID"] = larrRows[i]["LOGIN_NAME"].ToString();
                                        loRow["MAIL_MODE"] = (int)Shared.NucleusEnumerators.Mail.Mode.TO;

                                        loDataSend.Tables["INPUT_MAIL_RECIPIENTS_EXTERNAL"].Rows.Add(loRow);
                                    }
                                }
                            }

                            break;
                        // Completion sends one mail without attachments to all recipients. Each
                        // recipient's TO or CC mode is taken from its RECIPIENT_TYPE.
                        case Shared.NucleusEnumerators.Submittal.Operations.COMPLETE_SUBMITTAL:
                            lsSubject = "Submittal "+ lsSubmittalNo + " has been completed.";
                            lsMessage = "The following submittal "+ lsSubmittalNo + " has been completed.\n\nRegards,\n" + oTools.UserName;
                            if (oMail.GetSchema(Shared.NucleusEnumerators.Mail.Operations.SEND_EMAIL, ref loDataSend, ref larrErr) != Shared.NucleusEnumerators.ReturnCode_Nucleus.SuccessRetrieve)
                                return iRetVal;
                            loRow = loDataSend.Tables["INPUT_MAIN"].NewRow();

                            loRow["PROCESS_ID"] = 1;
                            loRow["SUBJECT"] = lsSubject;
                            loRow["MESSAGE"] = lsMessage;
                            loRow["OBJECT_ID"] = iSubmittalId;
                            loRow["OBJECT_TYPE"] = (int)Shared.NucleusEnumerators.Document.OBJECTS.SUBMITTAL;
                            loRow["PRIORITY"] = 0;
                            loRow["OPERATION_ID"] = (int)Shared.NucleusEnumerators.Mail.MailOperations.SUBMITTAL_WITHOUT_ATTACHMENTS;

                            loDataSend.Tables["INPUT_MAIN"].Rows.Add(loRow);

                            for (int i = 0; i < loSubmittalInfo.Tables["RECIPIENT_DETAILS"].Rows.Count; i++)
                            {
                                // Values are compared as strings, so a row whose IS_WRENCH_USER is
                                // neither "1" nor "0" (for example DBNull, which gives "") gets no
                                // recipient row.
                                if (loSubmittalInfo.Tables["RECIPIENT_DETAILS"].Rows[i]["IS_WRENCH_USER"].ToString() == "1")
                                {
                                    loRow = loDataSend.Tables["INPUT_MAIL_RECIPIENTS_INTERNAL"].NewRow();

                                    loRow["PROCESS_ID"] = 1;
                                    loRow["LOGIN_NAME"] = loSubmittalInfo.Tables["RECIPIENT_DETAILS"].Rows[i]["LOGIN_NAME"].ToString();
                                    // A RECIPIENT_TYPE of "0" becomes TO; any other value, such as
                                    // "2", becomes CC.
                                    loRow["MAIL_MODE"] = ((loSubmittalInfo.Tables["RECIPIENT_DETAILS"].Rows[i]["RECIPIENT_TYPE"].ToString() == "0") ? (int)Shared.NucleusEnumerators.Mail.Mode.TO : (int)Shared.NucleusEnumerators.Mail.Mode.CC);

                                    loDataSend.Tables["INPUT_MAIL_RECIPIENTS_INTERNAL"].Rows.Add(loRow);
                                }
                                else if (loSubmittalInfo.Tables["RECIPIENT_DETAILS"].Rows[i]["IS_WRENCH_USER"].ToString() == "0")
                                {
                                    loRow = loDataSend.Tables["INPUT_MAIL_RECIPIENTS_EXTERNAL"].NewRow();

                                    loRow["PROCESS_ID"] = 1;
                                    loRow["EXTERNAL_MAIL_ID"] = loSubmittalInfo.Tables["RECIPIENT_DETAILS"].Rows[i]["LOGIN_NAME"].ToString();
                                    loRow["MAIL_MODE"] = ((loSubmittalInfo.Tables["RECIPIENT_DETAILS"].Rows[i]["RECIPIENT_TYPE"].ToString() == "0") ? (int)Shared.NucleusEnumerators.Mail.Mode.TO : (int)Shared.NucleusEnumerators.Mail.Mode.CC);

                                    loDataSend.Tables["INPUT_MAIL_RECIPIENTS_EXTERNAL"].Rows.Add(loRow);
                                }
                            }
                            break;
                        default:
                            rsErr = "Mail is not available for this operation";
                            break;
                    }


                    // Only the first table's row count is checked. After the default case the
                    // DataSet has no tables, so no send is attempted.
                    if (loDataSend != null && loDataSend.Tables.Count > 0 && loDataSend.Tables[0].Rows.Count > 0)
                    {
                        // loDataSend is passed by ref; afterwards the code checks it for a MAIL_ID
                        // column and reads MAIL_ID values back from its INPUT_MAIN rows.
                        iRetCode = oMail.MailOperations(Shared.NucleusEnumerators.Mail.Operations.SEND_EMAIL, ref loDataSend, ref larrErr);
                        if (iRetCode == Shared.NucleusEnumerators.ReturnCode_Nucleus.Error)
                        {
                            if (larrErr != null && larrErr.Length > 0)
                            {
                                // Only the last error string is reported, after RemoveMessageTag
                                // is applied to it.
                                rsErr = oMail.RemoveMessageTag(larrErr[larrErr.Length - 1].ToString());
                            }
                            return iRetVal;
                        }
                        else if (iRetCode == Shared.NucleusEnumerators.ReturnCode_Nucleus.SenderOffnet)
                            return 1;

                        if (bMailError)
                        {
                            DataSet loSchema = new DataSet();
                            int lMailID = 0;
                            int lProcessID = 1;
                            int lOperationID = -1;
                            int.TryParse(loDataSend.Tables["INPUT_MAIN"].Rows[0]["OPERATION_ID"].ToString(), out lOperationID);

                            // Without a MAIL_ID column no follow-up is queued, yet the method
                            // still returns 1.
                            if (loDataSend.Tables["INPUT_MAIN"].Columns.Contains("MAIL_ID"))
                            {
                                oMail.GetSchema(Shared.NucleusEnumerators.Mail.Operations.SEND_RECEIVE_EMAIL, ref loSchema, ref larrErr);
                                if (loSchema != null && loSchema.Tables.Count > 0)
                                {
                                    // lMailID is a row index, not a mail id. Rows with a blank
                                    // MAIL_ID are skipped, and lProcessID advances only for added
                                    // rows. If the first of two rows is blank, the second gets
                                    // PROCESS_ID 1.
                                    for (lMailID = 0; lMailID < loDataSend.Tables["INPUT_MAIN"].Rows.Count; lMailID++)
                                    {
                                        if (loDataSend.Tables["INPUT_MAIN"].Rows[lMailID]["MAIL_ID"].ToString().Trim().Length > 0)
                                        {
                                            // int.TryParse sets iMailHistID to 0 when the text is
                                            // not a valid integer.
                                            int.TryParse(loDataSend.Tables["INPUT_MAIN"].Rows[lMailID]["MAIL_ID"].ToString(), out iMailHistID);

                                            DataRow lrowMail = loSchema.Tables["INPUT_MAIN"].NewRow();

                                            lrowMail["PROCESS_ID"] = lProcessID;
                                            lrowMail["MAIL_ID"] = iMailHistID;
                                            lrowMail["EXT_MAIL_TYPE"] = (int)Shared.NucleusEnumerators.Mail.eExternalMailType.Send;
                                            lrowMail["SEND_RECEIVE"] = (int)Shared.NucleusEnumerators.Mail.eExternalMailSendReceive.Send;
                                            loSchema.Tables["INPUT_MAIN"].Rows.Add(lrowMail);
                                            lProcessID++;
                                        }
                                    }
                                    // Runs asynchronously; its outcome and larrErr are not
                                    // checked, so the return value does not depend on it.
                                    oMail.MailOperationsAsync(Shared.NucleusEnumerators.Mail.Operations.SEND_RECEIVE_EMAIL, ref loSchema, ref larrErr);
                                }
                            }
                        }
                        iRetVal = 1;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception is logged, its message is copied to rsErr, and the method falls
                // through to return -1.
                try { oTools.ErrorLog(e.ToString(), e.Message, "", "cSubmittal", "Submittal"); }
                catch { }

                rsErr = e.Message;
            }

            return iRetVal;
        }
    }
}
