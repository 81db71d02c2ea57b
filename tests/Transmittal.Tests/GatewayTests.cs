/*
 * Runs the number generator and the transmittal gateway against a live database, inside a
 * transaction that the constructor opens and Dispose rolls back. The constructor creates temporary
 * numbering tables holding one template (id 7, module 23, format TRN-[PROJ_NO]-[SEQ:3]). Generate
 * asks for a number from that template with PROJ_NO set to P1 and gets back the queries that would
 * record it. One test shows that a number is consumed only when those queries go through
 * Update_Status. The other traces a transmittal through add, duplicate add, details and delete,
 * after which its number can be taken back once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Shared;
using Xunit;
using Ops = Shared.NucleusEnumerators.Transmittal.Operations;
using Props = Shared.NucleusEnumerators.Transmittal.TransmittalProperties;
using RC = Shared.NucleusEnumerators.ReturnCode_Nucleus;

namespace Transmittal.Tests
{
    // Number generation and the transmittal gateway against the database (db/setup.sh); the numbering tables are temporary
    // and each test runs in a transaction that is rolled back.
    public class GatewayTests : IDisposable
    {
        /// <summary>
        /// Passed by ref to the generator and gateway; the transaction begun on it is the one
        /// Dispose rolls back.
        /// </summary>
        Tools oTools = new Tools();
        string sErr = string.Empty;

        public GatewayTests()
        {
            string[] saResult = null;
            // B begins the transaction before the temporary tables are created, so the rollback
            // removes them along with the test's rows.
            Assert.Equal(1, oTools.DBTransaction("B", ref sErr));
            // ExecuteSQL returns 1 on success; on failure sErr becomes the assertion message.
            Assert.True(1 == oTools.ExecuteSQL(oTools.Native, new[] {
                "CREATE TEMP TABLE NGEN_TEMPLATE_MASTER (TEMPLATE_ID int, TEMPLATE_DESC citext, MODULE_ID int, TEMPLATE_FORMAT citext)",
                "CREATE TEMP TABLE NGEN_SEQUENCE (TEMPLATE_ID int, PREFIX citext, LAST_SEQ_NO int)",
                "CREATE TEMP TABLE NGEN_GENERATED_NUMBERS (TEMPLATE_ID int, GENERATED_NO citext, OBJECT_ID int, OBJECT_TYPE int, IS_DELETED int, GENERATED_BY citext, GENERATED_ON timestamp)",
                "INSERT INTO NGEN_TEMPLATE_MASTER VALUES (7, 'T', 23, 'TRN-[PROJ_NO]-[SEQ:3]')" }, ref saResult, ref sErr), sErr);
        }

        public void Dispose()
        {
            // R rolls back everything the test wrote, including the temporary tables.
            oTools.DBTransaction("R", ref sErr);
        }

        string Generate(ref DataSet roQueries)
        {
            DataSet oProps = new DataSet();
            oProps.Tables.Add(new DataTable());
            oProps.Tables[0].Columns.Add("FIELD_NAME");
            oProps.Tables[0].Columns.Add("VALUE");
            // The one property row fills [PROJ_NO]; with the sequence at its first number, [SEQ:3]
            // pads it to three digits, so the result is TRN-P1-001.
            oProps.Tables[0].Rows.Add("PROJ_NO", "P1");
            string sNumber = string.Empty;
            int iTemplate = 0;
            // roQueries receives the statements that record the number, which is not taken until
            // Update_Status runs them; iTemplate reports the template used.
            Assert.Equal(1, new NumberGenerator.NumberGen(ref oTools).Generate(7, "TEMPLATE", new DataSet(), ref sNumber, ref sErr, oProps, ref roQueries, ref iTemplate, false));
            Assert.Equal(7, iTemplate);
            return sNumber;
        }

        [Fact]
        public void NumberIsReservedUntilSavedThenSequenceMovesOn()
        {
            DataSet oQueries = null;
            Assert.Equal("TRN-P1-001", Generate(ref oQueries));
            DataSet oOther = null;
            // A second request before saving gets the same number again, since the first request's
            // queries have not run.
            Assert.Equal("TRN-P1-001", Generate(ref oOther));
            Assert.Equal(1, new NumberGenerator.NumberGen(ref oTools).Update_Status(oQueries));
            // Clearing oQueries lets the next Generate fill a new set.
            oQueries = null;
            Assert.Equal("TRN-P1-002", Generate(ref oQueries));
        }

        [Fact]
        public void TransmittalAddThenDetailsThenDeleteFreesNumberForOneReuse()
        {
            DataSet oQueries = null;
            string sNumber = Generate(ref oQueries);
            // The number is saved before the transmittal that carries it is added.
            Assert.Equal(1, new NumberGenerator.NumberGen(ref oTools).Update_Status(oQueries));
            Nucleus_GateWay.cTransmittal oTrans = new Nucleus_GateWay.cTransmittal(ref oTools);
            DataSet oDs = null;
            Assert.Equal(RC.Success, oTrans.GetSchema(Ops.Add, ref oDs, ref sErr));
            DataRow r = oDs.Tables["INPUT_MAIN"].NewRow();
            r["PROCESS_ID"] = 1; r["TRANS_REF_NO"] = sNumber; r["TRANS_CATEGORY"] = "1"; r["TRANS_TYPE_CODE"] = "GEN"; r["PROJECT_ID"] = "-1";
            // CREATED_ON goes in as text and must come back as the same date-time from the details
            // call.
            r["TRANS_DESC"] = "round trip"; r["CREATED_ON"] = "2024/05/01 10:30"; r["REMARKS"] = "r";
            oDs.Tables["INPUT_MAIN"].Rows.Add(r);
            // The two recipients come back as the internal user (TO_CC_DL 0, IS_WRENCH_USER 1) and
            // an outside address (TO_CC_DL 1, IS_WRENCH_USER 0).
            oDs.Tables["INPUT_TRANS_MAIL_DETAILS_ADD"].Rows.Add(1, "admin", "0", "2");
            oDs.Tables["INPUT_TRANS_MAIL_DETAILS_ADD"].Rows.Add(1, "someone@example.org", "1", "1");
            Assert.True(RC.Success == oTrans.TransmittalOperations(Ops.Add, ref oDs, ref sErr), sErr);
            // Add writes the new TRANS_ID back into the input row.
            int iTransId = Convert.ToInt32(oDs.Tables["INPUT_MAIN"].Rows[0]["TRANS_ID"]);

            DataSet oDup = null;
            Assert.Equal(RC.Success, oTrans.GetSchema(Ops.Add, ref oDup, ref sErr));
            // A second Add reusing the saved reference number is refused; its columns are filled
            // by position.
            oDup.Tables["INPUT_MAIN"].Rows.Add(1, null, sNumber, 1, "GEN", "-1", "", "", "", "", "");
            Assert.Equal(RC.Failure, oTrans.TransmittalOperations(Ops.Add, ref oDup, ref sErr));

            DataSet oOut = null;
            Assert.True(RC.Success == oTrans.GetTransmittalDetails(iTransId, new List<Props> { Props.Id, Props.RoutingAndRelease }, ref oOut, ref sErr), sErr);
            DataRow h = oOut.Tables["TRANSMITTAL_HEADER"].Rows[0];
            Assert.Equal(sNumber, h["TRANS_REF_NO"].ToString());
            Assert.Equal("round trip", h["TRANS_DESC"].ToString());
            Assert.Equal(new DateTime(2024, 5, 1, 10, 30, 0), Convert.ToDateTime(h["CREATED_ON"]));
            Assert.Equal(0, Convert.ToInt32(h["TRANS_STATUS"]));
            DataTable u = oOut.Tables["USER_INFO"];
            Assert.Equal(2, u.Rows.Count);
            Assert.Single(u.Select("USER_ID = 'admin' AND TO_CC_DL = 0 AND IS_WRENCH_USER = 1"));
            Assert.Single(u.Select("TO_CC_DL = 1 AND IS_WRENCH_USER = 0"));

            DataSet oDel = null;
            Assert.Equal(RC.Success, oTrans.GetSchema(Ops.DELETE, ref oDel, ref sErr));
            // The delete row holds 1 and the transmittal's id, by position.
            oDel.Tables["INPUT_MAIN"].Rows.Add(1, iTransId);
            Assert.True(RC.Success == oTrans.TransmittalOperations(Ops.DELETE, ref oDel, ref sErr), sErr);
            string sFree = string.Empty;
            // Deleting frees the number: SelectDeletedNumber hands it out once (1), and a second
            // call finds none left (-1).
            Assert.Equal(1, new NumberGenerator.NumberGen(ref oTools).SelectDeletedNumber(7, ref sFree, ref sErr));
            Assert.Equal(sNumber, sFree);
            Assert.Equal(-1, new NumberGenerator.NumberGen(ref oTools).SelectDeletedNumber(7, ref sFree, ref sErr));
        }
    }
}
