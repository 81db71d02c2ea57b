namespace Shared
{
    /// <summary>Codes of the desktop modules (forms, logs, mails, categories).</summary>
    public static class Enumerators
    {
        public enum ReturnCode { Failure = -1, Success = 1 }
        /// <summary>Kind of item dropped or added as a file.</summary>
        public enum AddFileType { Others = 0, AddFile = 1, AddFolder = 2, AddMail = 3 }
        public enum BulkReplace { Submittal = 1 }
        public static class ControlData
        {
            /// <summary>Dialect of the connected database (Tools.DB_Type).</summary>
            public enum DatabaseType { SQLServer = 1, MSSQL = 1, Oracle = 2 }
        }
        public static class Document
        {
            public enum CorrespondenceDisplayMode { }
        }
        /// <summary>Form keys used by Tools.Localize.</summary>
        public enum FormID { Transmittal = 1, frmAck = 2 }
        /// <summary>Operations written to the activity log (Tools.WriteLog).</summary>
        public enum LogOperations { STARTEDEDIT = 1, TRANSDEL = 2 }
        public enum Objects { TRANSMITTAL = 23 }
        public static class Mail
        {
            /// <summary>Notification kinds that may also go to external (non-user) addresses.</summary>
            public enum ExternalMailList { Transmittal = 1, Transmittal_creation = 2, TRANSMITTAL_REMOVE_NOTIFICATION = 3, REPSENT = 4 }
        }
        public enum MessageType_Translation { User_Msg = 1 }
        public enum PDFGenerationInstances { ALL = 0 }
        /// <summary>TRANSMITTAL_MST.TRANS_CATEGORY / TRANSMITTAL_CATEGORY.TC_ID.</summary>
        public enum TransType { General = 1, RFC = 2, TRFC = 3 }
        public enum TransmittalCategory { Internal = 2, Final = 3 }
        public enum TransmittalOperations { Acknowledged = 3 }
        public static class Transmittal
        {
            /// <summary>Where the transmittal window was opened from.</summary>
            public enum UICalledFrom { Undefined = 0, Task = 1, ExternalWS_Task_QueueStatusNA = 2, ExternalWS_Task_QueueStatusRegister = 3 }
        }
    }
}
