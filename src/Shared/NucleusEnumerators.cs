/*
 * Holds only integer codes, grouped by area in nested static classes, with no state or methods.
 * Many enums give several names to one value, so code that compares values treats those names as
 * the same. A switch can list only one of them per value, since C# rejects two case labels with
 * the same constant. Enum.ToString on such a value returns one of its names with no defined
 * choice, so compare values, not names.
 */
namespace Shared
{
    /// <summary>Codes shared with the gateway (Nucleus_GateWay) and the database.</summary>
    public static class NucleusEnumerators
    {
        /// <summary>Result of a gateway or Tools call: every success name is 1 (what Tools.GetData returns), every failure name -1.</summary>
        public enum ReturnCode_Nucleus
        {
            /// <summary>
            /// Seven success names all equal 1, matching the 1 that Tools returns on success, so an
            /// int result of 1 cast to this enum compares equal to any of them.
            /// </summary>
            Success = 1, Sucess = 1, Successful = 1, SuccessRetrieve = 1, OK = 1, RES_OK = 1, RetVal_Success = 1,
            Failed = -1, Failure = -1, Fail = -1, Error = -1, ERROR = -1, RetVal_Error = -1,
            /// <summary>
            /// Values 0, 2, 3, 4 and -2 are neither success nor failure here: a test against
            /// Success alone treats Partial_Success (2) as not succeeded, and a test against
            /// Failure alone lets FatalError (-2) through.
            /// </summary>
            RetVal_NoSet = 0, Partial_Success = 2, Warnings = 3, SenderOffnet = 4, FatalError = -2
        }
        /// <summary>
        /// Inside NucleusEnumerators an unqualified ReturnCode means this nested enum, not
        /// Shared.ReturnCode or Enumerators.ReturnCode; Null (0) has no counterpart in either of
        /// those.
        /// </summary>
        public enum ReturnCode { Failure = -1, Null = 0, Success = 1, Warning = 3 }
        /// <summary>Object ids: rights (CSecurity), custom properties (MOD_TRANS = 23, Submittal = 39), numbering.</summary>
        public enum Nucleus_Objects
        {
            /// <summary>
            /// Names that differ only in case or length (TRANSMITTAL, Transmittal, TRANS) carry
            /// different ids, 24, 25 and 26, so picking the wrong one selects another object.
            /// </summary>
            DOCUMENT = 0, Transmittal_Type = 22, MOD_TRANS = 23, TRANSMITTAL = 24, Transmittal = 25, TRANS = 26,
            /// <summary>
            /// Submittal (39) agrees with Document.OBJECTS.SUBMITTAL and
            /// Submittal.ObjectType.SUBMITTALS, whereas Docman.CustomObjType.SUBMITTAL is 41.
            /// </summary>
            DOCUMENTTRANSMITTAL = 27, Print = 28, CORRESPONDENCE_TRANS = 30, Submittal = 39, Manage_Submittal_Transmittal = 40
        }
        public enum SecurityAccess { }
        /// <summary>ORDER_TRANS_DISTRIBUTION.USER_TYPE: 0 To, 1 CC, 2 distribution list.</summary>
        public enum UserType { To = 0, CC = 1, DistributionList = 2 }
        /// <summary>TRANSMITTAL_MST.TRANS_STATUS of a draft (created, not released).</summary>
        public enum NucleusTransmittalStatus { Draft = 0 }
        /// <summary>DOC_INFO.DOC_TYPE.</summary>
        public enum NucleusDocumentType { DataSheet = 1, IDSPDF = 2, SpecSheet = 3, VendorDocumentRecord = 4, History = 5, SupportingElement = 6, Vendor = 7, Translation = 8, MultiSheet = 9 }
        /// <summary>DOC_INFO_ASSO.ASSOCIATION_TYPE (4 is a specter file, frmTransmittal.CustomValuesAndCirculation.cs).</summary>
        public enum NucleusObjectAssociationType { DataSheet = 1, SupportingElement = 2, SpecSheet = 3, VendorDataRecord = 5, VendorInfo = 6, MultiSheet = 7, Comments = 8 }
        /// <summary>
        /// GENO is 9 here but 1 in Distribution_Option below, so the two are not interchangeable
        /// after a cast.
        /// </summary>
        public enum DocumentAssociation { GENO = 9 }
        /// <summary>DOC_TYPE of the distribution option tables.</summary>
        public enum Distribution_Option { GENO = 1 }
        public enum FileDispostionOption { UseSpecterMandatorilyAllFiles = 1 }
        public enum ProcessId { Default = 1 }
        public enum ApplicationTypes { User = 1 }
        public static class Admin
        {
            public enum ProcessStatus { Error = 1 }
            public enum SaveAsType { RFC822Msg = 1 }
            public enum AttachmentsValue { UsingAttachments = 1 }
        }
        public static class Center { public enum BooleanValues { TRUE = 1 } }
        public static class Claim { public enum ValidationStatus { Available = 1 } }
        public static class Docman { public enum CustomObjType { SUBMITTAL = 41 } }
        public static class Task { public enum Start_Complete { Start = 0, Complete = 1 } }
        public static class Document
        {
            /// <summary>Kind of a file registered through the gateway.</summary>
            public enum DocumentType { Transmittal = 10, TransmittalAttachment = 11, DOCTYPE_GENERAL_TRANSMITTALS_MASTER = 12, CorrespondenceAckAttachments = 13 }
            public enum DocumentRevisionSeriesDetails { DefaultRevisionSeriesDetails = 1 }
            public enum OBJECTS { SUBMITTAL = 39 }
            public enum Operations { _GetFileDetails = 1 }
            public enum Security { MODIFY = 3 }
        }
        public static class Mail
        {
            /// <summary>
            /// SendMail, SENDMAIL, SEND_EMAIL and OP_SEND_MAIL all stand for 1; SENDMAILBULKASYN
            /// alone is 3.
            /// </summary>
            public enum Operations { SendMail = 1, SENDMAIL = 1, SEND_EMAIL = 1, OP_SEND_MAIL = 1, SendReceiveMail = 2, SEND_RECEIVE_EMAIL = 2, SENDMAILBULKASYN = 3 }
            public enum MailOperations { SUBMITTAL_WITH_ATTACHMENTS = 1, SUBMITTAL_WITHOUT_ATTACHMENTS = 2 }
            public enum GatewayObjectTypes { NMS_CORRESPONDENCE_TRANS = 23 }
            /// <summary>MAIL_MODE of a recipient row.</summary>
            public enum Mode { TO = 0, CC = 1 }
            /// <summary>
            /// Same numbers as Mode but a separate type, so passing one where the other is expected
            /// needs a cast.
            /// </summary>
            public enum RecipientMode { To = 0, Cc = 1 }
            public enum Priority { Normal = 1 }
            public enum ExternalMailType { Smtp = 1 }
            public enum eExternalMailType { Send = 1 }
            public enum MailClientType { Send = 1 }
            public enum eExternalMailSendReceive { Send = 1 }
        }
        public static class Routing
        {
            /// <summary>WF_RUN_ROUTING_HISTORY.ROUTE_SUB_TYPE / STATUS (0 = pending with the user).</summary>
            public enum RouteType { Normal = 0 }
            public enum RoutingStatus { InProcess = 0 }
            public enum AddOrUpdateOptions { ReOpen = 4 }
        }
        public static class Submittal
        {
            /// <summary>Submittal status: below Submitted is still new (0).</summary>
            public enum Status { Submitted = 1, Completed = 2 }
            /// <summary>
            /// COMPLETE and COMPLETE_SUBMITTAL are both 3.
            /// </summary>
            public enum Operations { CreateSubmittals = 0, EditSubmittals = 1, SEND = 2, COMPLETE = 3, COMPLETE_SUBMITTAL = 3, DELETE = 4, SUBMITTAL_FILES_REPLACE_MULTIPLE = 5, SubmittalFile_Detach = 6, _FileUpload = 7 }
            public enum SubmittalProperties { SUBMITTAL_HEADER = 1, FILE_DETAILS = 2, FileDetails = 2, RECIPIENTS = 3, REPICENT_DETAILS = 3, BACK_TO_BACK_DET = 4 }
            /// <summary>RECIPIENT_DETAILS.RECIPIENT_TYPE: 0 To, other values copy.</summary>
            public enum Recipient { TO = 0 }
            public enum ObjectType { SUBMITTALS = 39 }
            public enum ViewFileOption { VF_CACHE_ENABLED = 1, VF_LATEST_DOCUMENT = 2, VF_ATTRIBUTE = 3 }
        }
        public static class Transmittal
        {
            /// <summary>Submittal states as seen from the transmittal side.</summary>
            public const int WIP = 0, Closed = 2, WIP_Closed = 3;
            public enum Category { eMain = 1 }
            /// <summary>TRANSMITTAL_MST.TRANS_STATUS: 0 created, 1 released, 2 acknowledged, 3 deleted.</summary>
            public enum TransmittalStatus { Created = 0, Released = 1, Deleted = 3 }
            public enum Operations { ADD = 1, Add = 1, Update = 2, Updatetransmittalmst = 2, DELETE = 3, RELEASE = 4, Releasetransmittal = 4, RemoveDocuments = 5, Transmittal_Acknowledge = 6, UploadAttachement = 7 }
            public enum TransmittalProperties { Id = 1, DOCUMENT = 2, DOCUMENTS = 2, Doc = 2, DocumentDeatils = 2, RoutingAndRelease = 3 }
        }
        public static class WorkFlow
        {
            /// <summary>
            /// Three distinct release paths, 1 to 3; unlike most enums here, no two names share a
            /// value.
            /// </summary>
            public enum Operations { ReleaseInternalTransmittal = 1, TransmittalReleaseFromWorkSpace = 2, TransmittalReleaseToClient = 3 }
        }
    }
}
