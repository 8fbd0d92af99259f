/*
 * Describes a failed operation and renders it as text. GetErrorPath packs the operation, fail and
 * error codes into one number. GetPrintoutForUI builds a multi-line report with bracketed tags,
 * and GetPrintout strips those tags for plain text.
 */
using System;
using Zenmetor.ContractKiller3;

namespace Services
{
    public class OperationError
    {
        public OperationCode oppCode;
        public OperationFailCode failCode;
        public OperationErrorCode errCode;
        /// <summary>
        /// NON_UNIQUE marks that no Gluon error is set.
        /// </summary>
        public zenmetor.Gluon.ErrorType gluonErrCode = zenmetor.Gluon.ErrorType.NON_UNIQUE;
        public bool localizedMessage = false;
        public string message;
        public string printout;
        public string source;

        public bool canBeRetried = true;
        
        public OperationError()
        { }
        
        public string GetErrorPath()
        {
            // The error part prefers errCode, then gluonErrCode cast to an error code value, and
            // otherwise uses NO_ERROR.
            int errCodeValue = (int)errCode != 0 ? (int)errCode
                : gluonErrCode != zenmetor.Gluon.ErrorType.NON_UNIQUE ? (int)(OperationErrorCode)gluonErrCode
                : (int)OperationErrorCode.NO_ERROR;
            int failCodeValue = (int)failCode * 100;
            int oppCodeValue = (int)oppCode * 10000;
            // Example: oppCode 2, failCode 3 and errCode 5 give 20000 + 300 + 5 = 20305; the parts
            // stay apart only while errCode and failCode are each below 100.
            int code = errCodeValue + failCodeValue + oppCodeValue;
            
            return code.ToString();
        }
        
        public string GetPrintoutForUI()
        {
            string error = "\n";
            
            error += "[FF0000]ISSUE[FFFFFF]\n";

            if (Env.playTime != null)
            {
				// This server time line appears only when Env.playTime is set.
				error += "[00FF00]SrvTime: [FFFFFF]" + Env.serverTime.UtcNow + "\n";
            }
            
            error += "[00FF00]Code: [FFFFFF]" + GetErrorPath() + "\n";
            error += "[00FF00]OppCode: [FFFFFF]" + oppCode.ToString() + "\n";
            error += "[00FF00]FailCode: [FFFFFF]" + failCode.ToString() + "\n";
          
            if ((int)errCode != 0) 
            {
                error += "[00FF00]ErrCode: [FFFFFF]" + errCode.ToString() + "\n";
            }
          
            if (gluonErrCode != zenmetor.Gluon.ErrorType.NON_UNIQUE)
            {
                error += "[00FF00]GluonErrCode: [FFFFFF]" + gluonErrCode.ToString() + "\n";
            }

            // Source is left out for IAPPurchase errors.
            if (oppCode != OperationCode.IAPPurchase && !String.IsNullOrEmpty(source))
            {
                error += "[00FF00]Source: [FFFFFF]" + source.ToString() + "\n";
            }

            if (!String.IsNullOrEmpty(message))
            {
                error += "[00FF00]Message: [FFFFFF]" + message.ToString() + "\n";
            }
            
            if (!String.IsNullOrEmpty (printout))
            {
                error += "\n[FF0000]ATTACHED PRINTOUT[FFFFFF]\n" + printout.ToString () + "\n";
            }

            // The configs base URL is replaced by a placeholder in the report.
            error = error.Replace(EndPointData.GetConfigsUrl(Env.props), "baseUrl//");

            return error;
        }
        public string GetPrintout()
        {
            // Removes exactly the three bracketed tags that GetPrintoutForUI inserts.
            return GetPrintoutForUI().Replace("[FF0000]", string.Empty).Replace("[00FF00]", string.Empty).Replace("[FFFFFF]", string.Empty);
        }
    }
}
