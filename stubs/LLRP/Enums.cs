// Stand-in for the LLRP Toolkit (Org.LLRP.LTK.LLRPV1 enumerations): own code written from
// its callers (HTTPClient_demo/src/LlrpClient.cs and stubs/LlrpReader), not the toolkit.
// Values follow the LLRP 1.1 specification.
namespace Org.LLRP.LTK.LLRPV1
{
    /// <summary>
    /// Only part of the LLRP status code list is defined here. Codes the specification also
    /// defines, such as 104 to 108, 110, 111 and the 2xx parameter errors, have no name in this
    /// enum.
    /// </summary>
    public enum ENUM_StatusCode
    {
        M_Success = 0,
        M_ParameterError = 100,
        M_FieldError = 101,
        M_UnexpectedParameter = 102,
        M_MissingParameter = 103,
        M_UnsupportedMessage = 109,
        A_Invalid = 300,
        A_OutOfRange = 301,
        R_DeviceError = 401
    }

    public enum ENUM_ConnectionAttemptStatusType
    {
        Success = 0,
        Failed_A_Reader_Initiated_Connection_Already_Exists = 1,
        Failed_A_Client_Initiated_Connection_Already_Exists = 2,
        Failed_Reason_Other_Than_A_Connection_Already_Exists = 3,
        Another_Connection_Attempted = 4
    }

    public enum ENUM_GetReaderConfigRequestedData
    {
        All = 0,
        GPIPortCurrentState = 9,
        GPOWriteData = 10
    }

    public enum ENUM_GPIPortState
    {
        Low = 0,
        High = 1,
        Unknown = 2
    }

    public enum ENUM_ROReportTriggerType
    {
        None = 0,
        Upon_N_Tags_Or_End_Of_AISpec = 1,
        Upon_N_Tags_Or_End_Of_ROSpec = 2
    }

    public enum ENUM_KeepaliveTriggerType
    {
        Null = 0,
        Periodic = 1
    }

    public enum ENUM_ROSpecState
    {
        Disabled = 0,
        Inactive = 1,
        Active = 2
    }

    /// <summary>
    /// The LLRP specification also defines Periodic (2) and GPI (3) start triggers, which this stub
    /// leaves out.
    /// </summary>
    public enum ENUM_ROSpecStartTriggerType
    {
        Null = 0,
        Immediate = 1
    }

    public enum ENUM_ROSpecStopTriggerType
    {
        Null = 0,
        Duration = 1
    }

    public enum ENUM_AISpecStopTriggerType
    {
        Null = 0,
        Duration = 1
    }

    public enum ENUM_AirProtocols
    {
        Unspecified = 0,
        EPCGlobalClass1Gen2 = 1
    }

    public enum ENUM_AccessSpecState
    {
        Disabled = 0,
        Active = 1
    }

    public enum ENUM_AccessSpecStopTriggerType
    {
        Null = 0,
        Operation_Count = 1
    }

    public enum ENUM_C1G2LockDataField
    {
        Kill_Password = 0,
        Access_Password = 1,
        EPC_Memory = 2,
        TID_Memory = 3,
        User_Memory = 4
    }

    public enum ENUM_C1G2LockPrivilege
    {
        Read_Write = 0,
        Perma_Lock = 1,
        Perma_Unlock = 2,
        Unlock = 3
    }

    public enum ENUM_C1G2ReadResultType
    {
        Success = 0,
        Nonspecific_Tag_Error = 1,
        No_Response_From_Tag = 2,
        Nonspecific_Reader_Error = 3,
        Memory_Overrun_Error = 4,
        Memory_Locked_Error = 5,
        Incorrect_Password_Error = 6
    }

    public enum ENUM_C1G2WriteResultType
    {
        Success = 0,
        Tag_Memory_Overrun_Error = 1,
        Tag_Memory_Locked_Error = 2,
        Insufficient_Power = 3,
        Nonspecific_Tag_Error = 4,
        No_Response_From_Tag = 5,
        Nonspecific_Reader_Error = 6,
        Incorrect_Password_Error = 7
    }

    public enum ENUM_C1G2KillResultType
    {
        Success = 0,
        Zero_Kill_Password_Error = 1,
        Insufficient_Power = 2,
        Nonspecific_Tag_Error = 3,
        No_Response_From_Tag = 4,
        Nonspecific_Reader_Error = 5,
        Incorrect_Password_Error = 6
    }

    public enum ENUM_C1G2LockResultType
    {
        Success = 0,
        Insufficient_Power = 1,
        Nonspecific_Tag_Error = 2,
        No_Response_From_Tag = 3,
        Nonspecific_Reader_Error = 4,
        Incorrect_Password_Error = 5,
        Tag_Memory_Overrun_Error = 6,
        Tag_Memory_Locked_Error = 7
    }
}
