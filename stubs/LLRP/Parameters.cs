// Stand-in for the LLRP Toolkit (Org.LLRP.LTK.LLRPV1 parameters): own code written from
// its callers (HTTPClient_demo/src/LlrpClient.cs and stubs/LlrpReader), not the toolkit.
// Only the parameters and fields these callers use.
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Org.LLRP.LTK.LLRPV1
{
    /// <summary>
    /// The base class here is empty. LLRP parameters in the toolkit also carry their type number
    /// and length and can encode and decode themselves as LLRP binary data, and none of that exists
    /// in this stub.
    /// </summary>
    public abstract class Parameter
    {
    }

    // Choice lists: parameters of several types in one field (the field names the types for XML).
    public class UNION_SpecParameter : List<Parameter> { }
    public class UNION_AirProtocolInventoryCommandSettings : List<Parameter> { }
    public class UNION_AirProtocolTagSpec : List<Parameter> { }
    public class UNION_AccessCommandOpSpec : List<Parameter> { }
    public class UNION_EPCParameter : List<Parameter> { }
    public class UNION_AccessCommandOpSpecResult : List<Parameter> { }

    /// <summary>
    /// In LLRP, LLRPStatus can also hold FieldError and ParameterError sub-parameters. This stub
    /// has only the status code and the description.
    /// </summary>
    public class PARAM_LLRPStatus : Parameter
    {
        public ENUM_StatusCode StatusCode;
        public string ErrorDescription = "";
    }

    public class PARAM_ConnectionAttemptEvent : Parameter
    {
        public ENUM_ConnectionAttemptStatusType Status;
    }

    public class PARAM_ReaderEventNotificationData : Parameter
    {
        public PARAM_ConnectionAttemptEvent ConnectionAttemptEvent;
    }

    public class PARAM_GeneralDeviceCapabilities : Parameter
    {
        public UInt32 DeviceManufacturerName;
        public UInt32 ModelName;
        public string ReaderFirmwareVersion = "";
        public UInt16 MaxNumberOfAntennaSupported;
    }

    // ---- reader configuration ----

    public class PARAM_GPIPortCurrentState : Parameter
    {
        public UInt16 GPIPortNum;
        public bool Config;
        public ENUM_GPIPortState State;
    }

    public class PARAM_GPOWriteData : Parameter
    {
        public UInt16 GPOPortNumber;
        public bool GPOData;
    }

    public class PARAM_KeepaliveSpec : Parameter
    {
        public ENUM_KeepaliveTriggerType KeepaliveTriggerType;
        public UInt32 PeriodicTriggerValue;
    }

    public class PARAM_AntennaConfiguration : Parameter
    {
        public UInt16 AntennaID;
        public PARAM_RFTransmitter RFTransmitter;
        [XmlArrayItem(typeof(PARAM_C1G2InventoryCommand))]
        public UNION_AirProtocolInventoryCommandSettings AirProtocolInventoryCommandSettings;
    }

    public class PARAM_RFTransmitter : Parameter
    {
        public UInt16 HopTableID;
        public UInt16 ChannelIndex;
        public UInt16 TransmitPower;
    }

    public class PARAM_C1G2InventoryCommand : Parameter
    {
        public bool TagInventoryStateAware;
        public PARAM_C1G2Filter[] C1G2Filter;
        public PARAM_C1G2RFControl C1G2RFControl;
        public PARAM_C1G2SingulationControl C1G2SingulationControl;
    }

    public class PARAM_C1G2Filter : Parameter
    {
        public PARAM_C1G2TagInventoryMask C1G2TagInventoryMask;
    }

    public class PARAM_C1G2TagInventoryMask : Parameter
    {
        public TwoBits MB;
        public UInt16 Pointer;
        public LLRPBitArray TagMask;
    }

    public class PARAM_C1G2RFControl : Parameter
    {
        public UInt16 ModeIndex;
        public UInt16 Tari;
    }

    public class PARAM_C1G2SingulationControl : Parameter
    {
        public TwoBits Session;
        public UInt16 TagPopulation;
        public UInt32 TagTransitTime;
    }

    public class PARAM_ROReportSpec : Parameter
    {
        public ENUM_ROReportTriggerType ROReportTrigger;
        public UInt16 N;
        public PARAM_TagReportContentSelector TagReportContentSelector;
    }

    public class PARAM_TagReportContentSelector : Parameter
    {
        public bool EnableROSpecID;
        public bool EnableSpecIndex;
        public bool EnableInventoryParameterSpecID;
        public bool EnableAntennaID;
        public bool EnableChannelIndex;
        public bool EnablePeakRSSI;
        public bool EnableFirstSeenTimestamp;
        public bool EnableLastSeenTimestamp;
        public bool EnableTagSeenCount;
        public bool EnableAccessSpecID;
    }

    // ---- ROSpec ----

    public class PARAM_ROSpec : Parameter
    {
        public UInt32 ROSpecID;
        public byte Priority;
        public ENUM_ROSpecState CurrentState;
        public PARAM_ROBoundarySpec ROBoundarySpec;
        [XmlArrayItem(typeof(PARAM_AISpec))]
        public UNION_SpecParameter SpecParameter;
    }

    public class PARAM_ROBoundarySpec : Parameter
    {
        public PARAM_ROSpecStartTrigger ROSpecStartTrigger;
        public PARAM_ROSpecStopTrigger ROSpecStopTrigger;
    }

    /// <summary>
    /// In LLRP, ROSpecStartTrigger also carries periodic and GPI trigger values. Here it has only
    /// the type, so those start conditions cannot be expressed.
    /// </summary>
    public class PARAM_ROSpecStartTrigger : Parameter
    {
        public ENUM_ROSpecStartTriggerType ROSpecStartTriggerType;
    }

    public class PARAM_ROSpecStopTrigger : Parameter
    {
        public ENUM_ROSpecStopTriggerType ROSpecStopTriggerType;
        public UInt32 DurationTriggerValue;
    }

    public class PARAM_AISpec : Parameter
    {
        public UInt16Array AntennaIDs;
        public PARAM_AISpecStopTrigger AISpecStopTrigger;
        public PARAM_InventoryParameterSpec[] InventoryParameterSpec;
    }

    /// <summary>
    /// In LLRP, AISpecStopTrigger also carries a duration value and GPI and tag-observation
    /// triggers. This stub keeps only the type.
    /// </summary>
    public class PARAM_AISpecStopTrigger : Parameter
    {
        public ENUM_AISpecStopTriggerType AISpecStopTriggerType;
    }

    public class PARAM_InventoryParameterSpec : Parameter
    {
        public UInt16 InventoryParameterSpecID;
        public ENUM_AirProtocols ProtocolID;
    }

    // ---- AccessSpec ----

    public class PARAM_AccessSpec : Parameter
    {
        public UInt32 AccessSpecID;
        public UInt16 AntennaID;
        public ENUM_AirProtocols ProtocolID;
        public ENUM_AccessSpecState CurrentState;
        public UInt32 ROSpecID;
        public PARAM_AccessSpecStopTrigger AccessSpecStopTrigger;
        public PARAM_AccessCommand AccessCommand;
    }

    public class PARAM_AccessSpecStopTrigger : Parameter
    {
        public ENUM_AccessSpecStopTriggerType AccessSpecStopTrigger;
        public UInt16 OperationCountValue;
    }

    public class PARAM_AccessCommand : Parameter
    {
        [XmlArrayItem(typeof(PARAM_C1G2TagSpec))]
        public UNION_AirProtocolTagSpec AirProtocolTagSpec;
        [XmlArrayItem(typeof(PARAM_C1G2Read)), XmlArrayItem(typeof(PARAM_C1G2Write)), XmlArrayItem(typeof(PARAM_C1G2Kill)), XmlArrayItem(typeof(PARAM_C1G2Lock))]
        public UNION_AccessCommandOpSpec AccessCommandOpSpec;
    }

    public class PARAM_C1G2TagSpec : Parameter
    {
        public PARAM_C1G2TargetTag[] C1G2TargetTag;
    }

    public class PARAM_C1G2TargetTag : Parameter
    {
        public TwoBits MB;
        public bool Match;
        public UInt16 Pointer;
        public LLRPBitArray TagMask;
        public LLRPBitArray TagData;
    }

    public class PARAM_C1G2Read : Parameter
    {
        public UInt16 OpSpecID;
        public UInt32 AccessPassword;
        public TwoBits MB;
        public UInt16 WordPointer;
        public UInt16 WordCount;
    }

    public class PARAM_C1G2Write : Parameter
    {
        public UInt16 OpSpecID;
        public UInt32 AccessPassword;
        public TwoBits MB;
        public UInt16 WordPointer;
        public UInt16Array WriteData;
    }

    public class PARAM_C1G2Kill : Parameter
    {
        public UInt16 OpSpecID;
        public UInt32 KillPassword;
    }

    public class PARAM_C1G2Lock : Parameter
    {
        public UInt16 OpSpecID;
        public UInt32 AccessPassword;
        public PARAM_C1G2LockPayload[] C1G2LockPayload;
    }

    public class PARAM_C1G2LockPayload : Parameter
    {
        public ENUM_C1G2LockPrivilege Privilege;
        public ENUM_C1G2LockDataField DataField;
    }

    // ---- reports ----

    public class PARAM_TagReportData : Parameter
    {
        [XmlArrayItem(typeof(PARAM_EPC_96)), XmlArrayItem(typeof(PARAM_EPCData))]
        public UNION_EPCParameter EPCParameter = new UNION_EPCParameter();
        public PARAM_AntennaID AntennaID;
        public PARAM_ChannelIndex ChannelIndex;
        public PARAM_PeakRSSI PeakRSSI;
        [XmlArrayItem(typeof(PARAM_C1G2ReadOpSpecResult)), XmlArrayItem(typeof(PARAM_C1G2WriteOpSpecResult)), XmlArrayItem(typeof(PARAM_C1G2KillOpSpecResult)), XmlArrayItem(typeof(PARAM_C1G2LockOpSpecResult))]
        public UNION_AccessCommandOpSpecResult AccessCommandOpSpecResult;
    }

    public class PARAM_EPC_96 : Parameter
    {
        public LLRPBitArray EPC;
    }

    public class PARAM_EPCData : Parameter
    {
        public LLRPBitArray EPC;
    }

    public class PARAM_AntennaID : Parameter
    {
        public UInt16 AntennaID;
    }

    public class PARAM_ChannelIndex : Parameter
    {
        public UInt16 ChannelIndex;
    }

    public class PARAM_PeakRSSI : Parameter
    {
        public sbyte PeakRSSI;
    }

    public class PARAM_C1G2ReadOpSpecResult : Parameter
    {
        public ENUM_C1G2ReadResultType Result;
        public UInt16 OpSpecID;
        public UInt16Array ReadData = new UInt16Array();
    }

    public class PARAM_C1G2WriteOpSpecResult : Parameter
    {
        public ENUM_C1G2WriteResultType Result;
        public UInt16 OpSpecID;
        public UInt16 NumWordsWritten;
    }

    public class PARAM_C1G2KillOpSpecResult : Parameter
    {
        public ENUM_C1G2KillResultType Result;
        public UInt16 OpSpecID;
    }

    public class PARAM_C1G2LockOpSpecResult : Parameter
    {
        public ENUM_C1G2LockResultType Result;
        public UInt16 OpSpecID;
    }
}
