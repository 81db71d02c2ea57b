/*
 * Unit tests for the shared libraries: encryption round trips, integer parsing, security rights,
 * recipient list validation and change-notice release. The database tests first build their
 * fixture tables through Run, which sends all its statements in one ExecuteSQL call and fails the
 * test with sErr unless the call returns 1. They then construct the object under test on the same
 * Tools instance, which shares that session. xUnit creates a new class instance for each test, so
 * every test starts with a fresh Tools and an empty sErr.
 */
using System.Data;
using Shared;
using Xunit;

namespace Transmittal.Tests
{
    // Rules of Shared, WSecurity, Utilities and WBizLogics. The database tests need db/setup.sh; their rows are in
    // temporary tables, which hide the real ones for the session of the Tools instance.
    public class SharedTests
    {
        Tools oTools = new Tools();
        string sErr = string.Empty;

        /// <summary>
        /// Returned rows are ignored; only the status code and the error text matter.
        /// </summary>
        void Run(params string[] saSql)
        {
            string[] saResult = null;
            Assert.True(oTools.ExecuteSQL(oTools.Native, saSql, ref saResult, ref sErr) == 1, sErr);
        }

        /// <summary>
        /// Fixture: 'boss' is an administrator, 'ann' is an ordinary user in group 5, and 'gone' is
        /// disabled and has no mail address. LOGIN_NAME is citext, so comparisons ignore case.
        /// </summary>
        void Users()
        {
            Run("CREATE TEMP TABLE USER_MSTR (LOGIN_NAME citext, USER_NAME varchar, EXT_MAIL_ID varchar, USERDISABLED int, IS_ADMIN int)",
                "CREATE TEMP TABLE USERS_IN_GROUP (GROUP_CODE int, LOGIN_NAME citext)",
                "CREATE TEMP TABLE GROUP_RIGHTS (GROUP_CODE int, OBJECT_ID int, ACCESS_ID int)",
                "INSERT INTO USER_MSTR VALUES ('boss', 'Boss', 'boss@x.org', 0, 1), ('ann', 'Ann', 'ann@x.org', 0, 0), ('gone', 'Gone', NULL, 1, 0)",
                "INSERT INTO USERS_IN_GROUP VALUES (5, 'ann')");
        }

        [Fact]
        public void EncryptedTextDecryptsAndStoredValueStillDecrypts()
        {
            string sCipher = string.Empty, sPlain = string.Empty;
            // Non-ASCII text checks that the round trip keeps every character.
            Assert.Equal(1, Cryptography.Encrypt_String("pässwörd 1", ref sCipher, ref sErr));
            Assert.NotEqual("pässwörd 1", sCipher);
            Assert.Equal(1, Cryptography.Decrypt_String(sCipher, ref sPlain, ref sErr));
            Assert.Equal("pässwörd 1", sPlain);
            Assert.Equal(1, Cryptography.Decrypt_String("95IbjtdhcrBpF2DPIFWphnFmgc8rRqjayjXHDRtSetw=", ref sPlain, ref sErr));
            Assert.Equal("smtp-secret", sPlain);
            Assert.Equal(1, Cryptography.Encrypt_QueryString("TRN-0001", ref sCipher, ref sErr));
            // The query-string form may contain only letters, digits, '_' and '-'.
            Assert.Matches("^[A-Za-z0-9_-]+$", sCipher);
            // Text that is not ciphertext returns -1 instead of throwing.
            Assert.Equal(-1, Cryptography.Decrypt_String("not encrypted", ref sPlain, ref sErr));
        }

        [Fact]
        public void ConvertToIntTakesWholeAndDecimalNumbersAndGivesZeroOtherwise()
        {
            Assert.Equal(42, oTools.ConvertToInt("42"));
            Assert.Equal(-3, oTools.ConvertToInt(" -3 "));
            // "7.90" gives 7: the fraction is truncated, not rounded up to 8.
            Assert.Equal(7, oTools.ConvertToInt("7.90"));
            Assert.Equal(0, oTools.ConvertToInt(""));
            Assert.Equal(0, oTools.ConvertToInt(null));
            // Empty, null and non-numeric text all give 0, so a result of 0 cannot tell a real
            // zero from bad input.
            Assert.Equal(0, oTools.ConvertToInt("TRN-7"));
        }

        [Fact]
        public void AdministratorMayDoAllOthersOnlyWhatTheirGroupsMay()
        {
            Users();
            // The only rights row for ann's group lets the create check pass and the release check
            // fail.
            Run("INSERT INTO GROUP_RIGHTS VALUES (5, 23, 7)");
            WSecurity.CSecurity oSec = new WSecurity.CSecurity(ref oTools);
            WSecurity.Tools oSecTools = new WSecurity.Tools(ref oTools);
            Assert.True(oSec.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.TRANSMITTAL, -1, "boss", WSecurity.CSecurity.SecurityAccess.DELETE, ref sErr));
            Assert.Equal(1, oSecTools.GetAdminAccess("boss", ref sErr));
            Assert.True(oSec.SM_CheckSecurity(Utility.SubModuleIDs.MaxDisciplne, -1, "ann", WSecurity.CSecurity.SecurityAccess.CreateTransmittal, ref sErr));
            Assert.False(oSec.SM_CheckSecurity(Utility.SubModuleIDs.MaxDisciplne, -1, "ann", WSecurity.CSecurity.SecurityAccess.ReleaseTransmittal, ref sErr));
            // A denied check leaves its reason in sErr.
            Assert.NotEqual(string.Empty, sErr);
            Assert.Equal(0, oSecTools.GetAdminAccess("ann", ref sErr));
        }

        [Fact]
        public void RecipientListSplitsIntoUsersAndAddressesAndRejectsTheRest()
        {
            Users();
            Utilities.MailTools oMail = new Utilities.MailTools(ref oTools);
            DataSet oDs = null;
            string sExternal = string.Empty;
            // The list mixes a "login(name)" entry, a bare login, an address and a repeated login.
            // The first two user rows are ann and boss, and the address is returned apart in
            // sExternal.
            Assert.Equal(1, oMail.ValidateLoginAndMailIdInList("ann(Ann); boss;client@firm.com; ann", ref oDs, ref sExternal, 1, "CC", false, ref sErr));
            Assert.Equal(new[] { "ann", "boss" }, new[] { oDs.Tables[0].Rows[0]["LOGIN_NAME"].ToString(), oDs.Tables[0].Rows[1]["LOGIN_NAME"].ToString() });
            Assert.Equal(1, oDs.Tables[0].Rows[0]["USER_TYPE"]);
            Assert.Equal("client@firm.com", sExternal);
            // A disabled login and an unknown one fail the list, and sErr names both in the order
            // given.
            Assert.Equal(-1, oMail.ValidateLoginAndMailIdInList("ann; gone; nobody", ref oDs, ref sExternal, 0, "To", false, ref sErr));
            Assert.Contains("gone; nobody", sErr);

            // The merged table has three rows, one each for ann, boss and the address. The address
            // row is marked CC with IS_WRENCH_USER 0.
            Assert.Equal(1, oMail.ValidateLoginAndMailId(ref oDs, "ann", "boss; client@firm.com", "", true, true, ref sErr));
            Assert.Equal(3, oDs.Tables[0].Rows.Count);
            Assert.Single(oDs.Tables[0].Select("CC = 1 AND IS_WRENCH_USER = 0 AND EXT_MAIL_ID = 'client@firm.com'"));
            // With an empty To list and the last flag false, validation returns -1.
            Assert.Equal(-1, oMail.ValidateLoginAndMailId(ref oDs, "", "boss", "", true, false, ref sErr));
        }

        [Fact]
        public void DocumentUnderChangeNoticeIsReleasedOnlyWithAllItsDocuments()
        {
            // Notice 9 covers documents 1 and 2, and document 3 belongs to no notice.
            Run("CREATE TEMP TABLE DCN_MSTR (DCN_ID int, DCN_REF_NO varchar, RUN_ID int, STATUS int, RELEASED_BY citext, RELEASED_ON timestamp)",
                "CREATE TEMP TABLE DCN_DOCUMENTS (DCN_ID int, IDOC_ID int)",
                "CREATE TEMP TABLE DOC_INFO (IDOC_ID int, DOC_NO varchar)",
                "INSERT INTO DCN_MSTR VALUES (9, 'CN-9', 4, 0, NULL, NULL)",
                "INSERT INTO DCN_DOCUMENTS VALUES (9, 1), (9, 2)",
                "INSERT INTO DOC_INFO VALUES (1, 'D-1'), (2, 'D-2'), (3, 'D-3')");
            WBizLogics.cCommon oCommon = new WBizLogics.cCommon(ref oTools);
            DataTable oRelease = new DataTable();
            oRelease.Columns.Add("IDOC_ID", typeof(int));
            oRelease.Rows.Add(1);
            oRelease.Rows.Add(3);
            int iRun = 0, iCn = 0;
            string sRef = string.Empty;
            // Document 3 passes with iCn 0 because it is in no notice.
            Assert.Equal(1, oCommon.ValidateCN_Rel(3, 0, ref iRun, ref sRef, ref iCn, oRelease, ref sErr));
            Assert.Equal(0, iCn);
            // Document 1 is in notice 9, but its partner D-2 is missing from the release table, so
            // the call fails and names D-2.
            Assert.Equal(-1, oCommon.ValidateCN_Rel(1, 0, ref iRun, ref sRef, ref iCn, oRelease, ref sErr));
            Assert.Contains("D-2", sErr);
            oRelease.Rows.Add(2);
            // With 2 added the call passes and fills the notice id, run and reference from
            // DCN_MSTR.
            Assert.Equal(1, oCommon.ValidateCN_Rel(1, 0, ref iRun, ref sRef, ref iCn, oRelease, ref sErr));
            Assert.Equal(new object[] { 9, 4, "CN-9" }, new object[] { iCn, iRun, sRef });
            Assert.Equal(1, oCommon.ReleaseCN(sRef, iCn, iRun, ref sErr));
            // Once released, the notice no longer holds document 1: validation passes with iCn 0.
            Assert.Equal(1, oCommon.ValidateCN_Rel(1, 0, ref iRun, ref sRef, ref iCn, oRelease, ref sErr));
            Assert.Equal(0, iCn);
        }
    }
}
