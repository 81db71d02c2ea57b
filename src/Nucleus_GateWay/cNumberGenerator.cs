using System;
using System.Data;
using Tools = Shared.Tools;
using RC = Shared.NucleusEnumerators.ReturnCode_Nucleus;
using GRC = Nucleus_GateWay.Shared.NucleusEnumerators.ReturnCode_Nucleus;

namespace Nucleus_GateWay
{
    /// <summary>Gateway side of numbering: marks a generated number (NGEN_GENERATED_NUMBERS) as used by its object.</summary>
    public class cNumberGenerator
    {
        private Tools oTools;

        public cNumberGenerator(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>Sets the object type and id of the generated number sNumber and marks it used (not deleted).</summary>
        public RC UpdateNumberGenerationStatus(string sNumber, int iObjectType, int iObjectId, ref string rsErr)
        {
            GateDb.Stmt sSql = GateDb.Q("UPDATE NGEN_GENERATED_NUMBERS SET OBJECT_TYPE = {0}, OBJECT_ID = {1}, IS_DELETED = 0 WHERE GENERATED_NO = {2}", iObjectType, iObjectId, sNumber);
            return GateDb.Exec(oTools, new System.Collections.Generic.List<GateDb.Stmt> { sSql }, ref rsErr) == 1 ? RC.Success : RC.Failure;
        }

        /// <summary>Form for an out message (the object type as a short).</summary>
        public GRC UpdateNumberGenerationStatus(string sNumber, short iObjectType, int iObjectId, out string rsErr)
        {
            rsErr = string.Empty;
            return UpdateNumberGenerationStatus(sNumber, (int)iObjectType, iObjectId, ref rsErr) == RC.Success ? GRC.Sucess : GRC.Failure;
        }
    }
}
