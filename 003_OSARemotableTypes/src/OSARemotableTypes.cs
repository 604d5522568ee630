/*
 * Defines enumerations for XML and binary transfer: position and stamp markers, a device error
 * main code, a finer subcode, a severity level and a fault category. All but FaultType are bound
 * to one XML namespace, so XmlSerializer writes them as types of that schema. Members carry no
 * XmlEnum attribute, so each is written as its exact member name. None of the enums sets explicit
 * values, so each member's integer is its position counted from zero.
 */
namespace OSARemotableTypes {
    using System.Xml.Serialization;

    /// <summary>
    /// default(E_POS_MARK_TYPE) is START, the zero member, so an unset field of this type reads as
    /// START rather than as no value.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-sc-jp:mfp:osa-1-1")]
    public enum E_POS_MARK_TYPE {
        
        START,
        
        END,
    }
    
    /// <summary>
    /// Serialized as the text JOB_START or JOB_END, so renaming a member changes the XML that peers
    /// must accept.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-sc-jp:mfp:osa-1-1")]
    public enum E_TDSTAMP_MARK_TYPE {
        
        JOB_START,
        
        JOB_END,
    }
    
    /// <summary>
    /// Thirty members, numbered 0 to 29; OSA_SYS_READY, for example, is 27. Inserting a member
    /// before it would move it to 28 in binary or numeric use, while its XML text stayed
    /// OSA_SYS_READY. New members therefore belong at the end if stored integers must keep their
    /// meaning.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-sc-jp:mfp:osa-1-1")]
    public enum E_OSA_ERROR_MAINCODE_TYPE {
        
        /// <summary>
        /// Members run in four groups, each closed by an _OTHER member: OSA_FATAL_ERROR_OTHER,
        /// OSA_OPERATIONAL_ERROR_OTHER, OSA_WARNING_OTHER and OSA_INFO_OTHER. Their words match the
        /// four names in E_OSA_ERROR_SEVERITY_TYPE.
        /// </summary>
        OSA_SCAN_TROUBLE,
        
        OSA_PRINT_ENG_TROUBLE,
        
        OSA_PRINT_ENG_FEEDSYSTEM_TROUBLE,
        
        OSA_PRINT_ENG_TRANSPORTSYSTEM_TROUBLE,
        
        OSA_SYSTEM_TROUBLE,
        
        OSA_LIMITS_REACHED,
        
        OSA_CONTROL_SYSTEM_TROUBLE,
        
        OSA_PROCESS_CONTROL_TROUBLE,
        
        OSA_TONER_TROUBLE,
        
        OSA_DEVELOPER_TROUBLE,
        
        OSA_OPTIONS_TROUBLE,
        
        OSA_NETWORK_TROUBLE,
        
        OSA_FAX_TROUBLE,
        
        OSA_RIC_TROUBLE,
        
        OSA_FATAL_ERROR_OTHER,
        
        OSA_SCAN_ORG_JAM,
        
        OSA_PRINT_PAPER_JAM,
        
        OSA_SCAN_ORG_NOTDETECTED,
        
        OSA_PRINT_FEEDTRAY,
        
        OSA_PRINT_OUTTRAY_FULL,
        
        OSA_OPERATIONAL_ERROR_OTHER,
        
        OSA_PRINT_TONER_LOW,
        
        OSA_PRINT_PAPER_LOW,
        
        OSA_PRINT_OUTTRAY_NOTEMPTY,
        
        OSA_PRINT_STAPLE,
        
        OSA_SERVICE_REQUIRED_TROUBLE,
        
        OSA_WARNING_OTHER,
        
        OSA_SYS_READY,
        
        OSA_SYS_DOOR_OPEN,
        
        OSA_INFO_OTHER,
    }
    
    /// <summary>
    /// One hundred eleven members, numbered 0 to 110. Nothing in the type ties a subcode to a main
    /// code; the prefix after OSA_ only groups them by name. Pairing a subcode with its main code
    /// is left to the code that builds an error.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-sc-jp:mfp:osa-1-1")]
    public enum E_OSA_ERROR_SUBCODE_TYPE {
        
        /// <summary>
        /// As the zero member, this is the value of an unset subcode, so a main code reported
        /// without detail reads as OSA_NO_SUB_ERROR_CODE.
        /// </summary>
        OSA_NO_SUB_ERROR_CODE,
        
        OSA_SCAN_SUB_POWER_TROUBLE,
        
        OSA_SCAN_SUB_CIS_TROUBLE,
        
        OSA_SCAN_SUB_COMMU_TROUBLE,
        
        OSA_SCAN_SUB_CCD_TROUBLE,
        
        OSA_SCAN_SUB_MIRROR_TROUBLE,
        
        OSA_SCAN_SUB_EEPROM_ERROR,
        
        OSA_SCAN_SUB_SERVER_TROUBLE,
        
        OSA_SCAN_SUB_TROUBLE_OTHER,
        
        OSA_PRINT_ENG_SUB_POWER_TROUBLE,
        
        OSA_PRINT_ENG_SUB_PRINTCONTROLLER_TROUBLE,
        
        OSA_PRINT_ENG_SUB_DUPLEXPRINTCONTROLLER_TROUBLE,
        
        OSA_PRINT_ENG_SUB_COMMU_TROUBLE,
        
        OSA_PRINT_ENG_SUB_TROUBLE_OTHER,
        
        OSA_PRINT_ENG_TRANSPORTSYSTEM_SUB_SYS1_TROUBLE,
        
        OSA_PRINT_ENG_TRANSPORTSYSTEM_SUB_SYS2_TROUBLE,
        
        OSA_PRINT_ENG_TRANSPORTSYSTEM_SUB_ROLLER_TROUBLE,
        
        OSA_PRINT_ENG_TRANSPORTSYSTEM_SUB_TROUBLE_OTHER,
        
        OSA_SYSTEM_SUB_MEMORYFULL_TROUBLE,
        
        OSA_SYSTEM_SUB_HDD_TROUBLE,
        
        OSA_SYSTEM_SUB_TROUBLE_OTHER,
        
        OSA_CONTROL_SYSTEM_SUB_SYSDATA_TROUBLE,
        
        OSA_CONTROL_SYSTEM_SUB_HDD_TROUBLE,
        
        OSA_CONTROL_SYSTEM_SUB_CONTROL_COMMU_TROUBLE,
        
        OSA_CONTROL_SYSTEM_SUB_INCOMPATIBLE_TROUBLE,
        
        OSA_CONTROL_SYSTEM_SUB_SCNPWB_COMMU_TROUBLE,
        
        OSA_CONTROL_SYSTEM_SUB_PROCESSCONTROLPWB_COMMU_TROUBLE,
        
        OSA_CONTROL_SYSTEM_SUB_FAN_TROUBLE,
        
        OSA_CONTROL_SYSTEM_SUB_EEPROM_ERROR,
        
        OSA_CONTROL_SYSTEM_SUB_CHECKSUM_ERROR,
        
        OSA_CONTROL_SYSTEM_SUB_SRAM_ERROR,
        
        OSA_CONTROL_SYSTEM_SUB_PCMODEM_COMMU_TROUBLE,
        
        OSA_CONTROL_SYSTEM_SUB_TROUBLE_OTHER,
        
        OSA_PROCESS_CONTROL_SUB_MC_TROUBLE,
        
        OSA_PROCESS_CONTROL_SUB_LASER_TROUBLE,
        
        OSA_PROCESS_CONTROL_SUB_LSU_TROUBLE,
        
        OSA_PROCESS_CONTROL_SUB_INCOMPATIBLE_TROUBLE,
        
        OSA_PROCESS_CONTROL_SUB_THERMISTER_TROUBLE,
        
        OSA_PROCESS_CONTROL_SUB_HR_HIGHTEMP_DETECTION,
        
        OSA_PROCESS_CONTROL_SUB_EEPROM_ERROR,
        
        OSA_PROCESS_CONTROL_SUB_CHECKSUM_TROUBLE,
        
        OSA_PROCESS_CONTROL_SUB_FUSING_TROUBLE,
        
        OSA_PROCESS_CONTROL_SUB_MOTOR_TROUBLE,
        
        OSA_PROCESS_CONTROL_SUB_TROUBLE_OTHER,
        
        OSA_TONER_SUB_CARTRIDGE_TROUBLE,
        
        OSA_TONER_SUB_SUPPLY_ABNORMALITY_TROUBLE,
        
        OSA_TONER_SUB_CRUM_ERROR,
        
        OSA_TONER_SUB_TROUBLE_OTHER,
        
        OSA_DEVELOPER_SUB_CARTRIDGE_TROUBLE,
        
        OSA_DEVELOPER_SUB_DRUM_CARTRIDGE_TROUBLE,
        
        OSA_DEVELOPER_SUB_TROUBLE_OTHER,
        
        OSA_OPTION_SUB_FINISHER_TROUBLE,
        
        OSA_OPTION_SUB_STAPLER_TROUBLE,
        
        OSA_OPTION_SUB_PUSHER_MOTOR_TROUBLE,
        
        OSA_OPTION_SUB_SADDLE_TROUBLE,
        
        OSA_OPTION_SUB_PUNCH_TROUBLE,
        
        OSA_OPTION_SUB_INSERTER_TROUBLE,
        
        OSA_OPTION_SUB_EEPROM_ERROR,
        
        OSA_OPTION_SUB_TROUBLE_OTHER,
        
        OSA_NETWORK_SUB_NIC_TROUBLE,
        
        OSA_NETWORK_SUB_SERVER_ERROR,
        
        OSA_NETWORK_SUB_NIC_TIMEOUT,
        
        OSA_NETWORK_SUB_INVALID_FTPACCOUNT,
        
        OSA_NETWORK_SUB_INVALID_FTPDIRECTORY,
        
        OSA_NETWORK_SUB_TROUBLE_OTHER,
        
        OSA_FAX_SUB_FAXBOARD_TROUBLE,
        
        OSA_FAX_SUB_FAXBOX_INCOMPATIBLE_TROUBLE,
        
        OSA_FAX_SUB_FAXMODEM_TROUBLE,
        
        OSA_FAX_SUB_FAXBATTERY_TROUBLE,
        
        OSA_FAX_SUB_FAXCOMMU_TROUBLE,
        
        OSA_FAX_SUB_EXPANSION_FLASH_MEMORY_TROUBLE,
        
        OSA_FAX_SUB_IFAX_SERVER_TROUBLE,
        
        OSA_FAX_SUB_IFAX_MEMORY_TROUBLE,
        
        OSA_FAX_SUB_IFAX_DATA_TROUBLE,
        
        OSA_FAX_SUB_IFAX_INVALIDACCOUNT_TROUBLE,
        
        OSA_FAX_SUB_TROUBLE_OTHER,
        
        OSA_RIC_SUB_COMMU_TROUBLE,
        
        OSA_RIC_SUB_TROUBLE_OTHER,
        
        /// <summary>
        /// Feed tray, staple, service and system subcodes follow. By prefix they match the later
        /// main codes OSA_PRINT_FEEDTRAY, OSA_PRINT_STAPLE, OSA_SERVICE_REQUIRED_TROUBLE,
        /// OSA_SYS_READY and OSA_SYS_DOOR_OPEN.
        /// </summary>
        OSA_PRINT_FEEDTRAY_SUB_EMPTY,
        
        OSA_PRINT_FEEDTRAY_SUB_OPEN,
        
        OSA_PRINT_FEEDTRAY_SUB_ILLEGALSIZEDETECT,
        
        OSA_PRINT_FEEDTRAY_OTHER,
        
        OSA_PRINT_STAPLE_SUB_INVALIDPAPER,
        
        OSA_PRINT_STAPLE_SUB_EMPTY,
        
        OSA_PRINT_STAPLE_SUB_JAM,
        
        OSA_PRINT_STAPLE_SUB_SADDLEEMPTY,
        
        OSA_PRINT_STAPLE_SUB_SADDLE_INVALIDPAPER,
        
        OSA_PRINT_STAPLE_SUB_SADDLEJAM,
        
        OSA_PRINT_STAPLE_SUB_INVALIDPAPEROFFLINE,
        
        OSA_PRINT_STAPLE_SUB_SADDLEINVALIDPAPEROFFLINE,
        
        OSA_SERVICE_REQUIRED_SUB_PART1,
        
        OSA_SERVICE_REQUIRED_SUB_PART2,
        
        OSA_SERVICE_REQUIRED_SUB_PART3,
        
        OSA_SERVICE_REQUIRED_SUB_OTHER,
        
        OSA_SYS_SUB_SCN_READY,
        
        OSA_SYS_SUB_PRINT_ENG_READY,
        
        OSA_SYS_SUB_FAX_READY,
        
        OSA_SYS_SUB_READY_OTHER,
        
        OSA_SYS_SUB_ENGINE_DOOR_OPEN,
        
        OSA_SYS_SUB_MAIN_DOOR_OPEN,
        
        OSA_SYS_SUB_STAPLER_DOOR_OPEN,
        
        OSA_SYS_SUB_DUPLEX_DOOR_OPEN,
        
        OSA_SYS_SUB_SADDLE_DOOR_OPEN,
        
        OSA_SYS_SUB_INSERTER_DOOR_OPEN,
        
        OSA_SYS_SUB_ADU_DOOR_OPEN,
        
        OSA_SYS_SUB_LCC_DOOR_OPEN,
        
        OSA_SYS_SUB_PUNCHER_DOOR_OPEN,
        
        OSA_SYS_SUB_FINISHER_DOOR_OPEN,
        
        OSA_SYS_SUB_SCAN_OC_DOOR_OPEN,
        
        OSA_SYS_SUB_SCAN_SPF_DOOR_OPEN,
        
        /// <summary>
        /// Last member, value 110; appending after it keeps every existing integer unchanged.
        /// </summary>
        OSA_SYS_SUB_DOOR_OPEN_OTHER,
    }
    
    /// <summary>
    /// Ordered from most to least severe by name, so FATAL is 0 and INFO is 3. Comparing the
    /// integers ranks severity only as long as that order is kept.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-sc-jp:mfp:osa-1-1")]
    public enum E_OSA_ERROR_SEVERITY_TYPE {
        
        FATAL,
        
        OPERATIONAL,
        
        WARNING,
        
        INFO,
    }

    /// <summary>
    /// Unlike the enums above it has no XmlType attribute, so it has no fixed schema namespace.
    /// Client is 0, Server 1 and Version 2.
    /// </summary>
    [System.Serializable()]
    public enum FaultType {
        Client,
        Server,
        Version,
    }
}
