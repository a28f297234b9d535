using Common;
using nsError;
using nsStringParseParams;
using nsMString;
using nsCommonLibGeneralWF;
using nsCommonLibCustomization;
using DevExpress.Data.Linq;
using nsCommonLibMDI;
using DevExpress.XtraNavBar;
using nsComponentInterfaces;
using nsExpr;
using nsEnums;
using error = nsCommonLibErrors.LogInputError;
using info = nsCommonLibErrors.LogInputInfo;
using event_log = nsCommonLibControls.EventLog;
using nsUserTaskPanel;
using nsDBOp;
using nsCommandExpr;
using nsMessageManager;
using DevExpress.XtraGrid;
using nsCommonLibGenerateMessage;
using nsSignalManager;
using nsCommonLibForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using nsS;

namespace nsLSON
{
    public static partial class LSON
    {
    }

    /// <summary>
    /// Kinds of token evaluation the engine performs; the enum has no explicit values, so members
    /// take 0 to 3 in declaration order.
    /// </summary>
    internal enum LsonTokenEvalType
    {
        GetValue,
        GetValueAndEvaluate,
        GetObjectSubTokens,
        Execute
    }
}
