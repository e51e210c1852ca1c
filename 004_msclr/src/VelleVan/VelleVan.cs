/*
 * Declares the named integer constants shared by the rest of the program, all inside the nested
 * namespace Consts, which the using directive brings into scope. There are only enums here, with
 * no methods, fields or state, so nothing depends on call order. Several enums reuse one numeric
 * value for two names, start at 1 or at -1 instead of 0, or leave gaps in their values. The same
 * integer can mean different things in different enums, for example 0 in the two level-2 workflow
 * maps, so a raw number only makes sense together with the enum type it came from.
 */
using VelleVan.Consts;

namespace VelleVan
{
    namespace Consts
    {
        /// <summary>
        /// The members take the implicit values 0, 1 and 2 in declaration order. Inserting or
        /// reordering a member shifts the numbers of those after it, which breaks any code or
        /// stored data that relies on the integer rather than the name.
        /// </summary>
        public enum EUserNotificationAction {
                eUNA_Synchron,
                eUNA_Asynchron,
                eUNA_AsynchronContinue
            };
        
        /// <summary>
        /// Each member is a separate bit from 1 to 32, so values can be combined with | and tested
        /// with &amp;. For example, eUNF_NoSubSystemSwitchAfterConfirm | eUNF_KeepFlushing is 1 | 4
        /// = 5. No member is 0, so "no flags" is an unnamed 0. Without a [Flags] attribute,
        /// ToString on a combination such as 5 prints the number rather than the member names.
        /// </summary>
        public enum EUserNotificationFlags {
                eUNF_NoSubSystemSwitchAfterConfirm = 1,
                eUNF_AutoConfirmTimeout = (1 << 1),
                eUNF_KeepFlushing = (1 << 2),
                eUNF_NoProcessingBeforeSubSystemSwitch = (1 << 3),
                eUNF_NoProcessingAfterSubSystemSwitch = (1 << 4),
                eUNF_NoSound = (1 << 5)
            };
        
        /// <summary>
        /// The values are explicit and not contiguous: 0, 1, 3, 11 and 32000. The declaration order
        /// is not numeric order, because eUNR_WaitContinue (11) comes after eUNR_Timeout. Casting
        /// an unlisted integer such as 2 gives a value that matches no member, and Enum.IsDefined
        /// returns false for it.
        /// </summary>
        public enum EUserNotificationResult {
                eUNR_Failed = 0,
                eUNR_Confirmed = 1,
                eUNR_Aborted = 3,
                eUNR_Timeout = 32000,
                eUNR_WaitContinue = 11
            };
        
        /// <summary>
        /// eUNS_Unknown is 0, so it is the default value. The rest count up implicitly:
        /// eUNS_Administration is 1, eUNS_Configuration is 2, and so on up to eUNS_Plugin at 11.
        /// </summary>
        public enum EUserNotificationSubsystem {
                eUNS_Unknown = 0,
                eUNS_Administration,
                eUNS_Configuration,
                eUNS_Acquisition,
                eUNS_Margin,
                eUNS_Restoration,
                eUNS_Mill,
                eUNS_Portal,
                eUNS_StackCollect,
                eUNS_StackDesign,
                eUNS_StackMill,
                eUNS_Plugin
            };
        
        /// <summary>
        /// The values are 0, 1 and 2. An uninitialised field of this type reads as eUNTA_Unknown.
        /// </summary>
        public enum EUserNotificationTargetArea {
                eUNTA_Unknown = 0,
                eUNTA_AcquisitionDeviceController,
                eUNTA_RestorationController
            };
        
        /// <summary>
        /// Several names share one value (48, 64 and 16 each appear twice). Such names compare
        /// equal, and ToString on a shared value returns one of the names without a guaranteed
        /// choice. A switch cannot list both names of a pair as separate cases.
        /// </summary>
        public enum EUserNotificationType {
                /// <summary>
                /// Zero makes eUNT_ResetNotification the default value of the type.
                /// </summary>
                eUNT_ResetNotification = 0,
                eUNT_IconExclamation = 48,
                eUNT_IconWarning = 48,
                eUNT_IconInformation = 64,
                eUNT_IconAsterisk = 64,
                eUNT_IconQuestion = 32,
                eUNT_IconStop = 16,
                eUNT_IconError = 16,
                /// <summary>
                /// 80 is the only value here with no second name.
                /// </summary>
                eUNT_IconOk = 80
            };
        
        /// <summary>
        /// All values are written out and run contiguously from 0 to 15. eVDO_Undefined at 0 is
        /// what an unset variable holds.
        /// </summary>
        public enum EValueDataObject {
                eVDO_Undefined = 0,
                eVDO_DisplayUpperJaw = 1,
                eVDO_DisplayLowerJaw = 2,
                eVDO_DisplayRestorations = 3,
                eVDO_DisplayPreOp = 4,
                eVDO_DisplayGingivaMask = 5,
                eVDO_DisplayBiogenericReference = 6,
                eVDO_DisplayOcclusalContact = 7,
                eVDO_DisplayAproximalContact = 8,
                eVDO_ChangeOdontogram = 9,
                eVDO_ShowInsertionAxisDistal = 10,
                eVDO_ShowInsertionAxisMesial = 11,
                eVDO_ResetRememberAnswer = 12,
                eVDO_AutoCollapseToolMenu = 13,
                eVDO_ShowSideMirrorMesial = 14,
                eVDO_ShowSideMirrorBuccal = 15
            };
        
        /// <summary>
        /// These are separate bits that can be combined, for example eVDT_Int | eVDT_Boolean = 1 |
        /// 4 = 5. No member is 0, so an empty mask has no name.
        /// </summary>
        public enum EValueDataTypeFlags {
                eVDT_Int = 1,
                eVDT_String = 2,
                eVDT_Boolean = 4
            };
        
        /// <summary>
        /// The implicit values are 0, 1 and 2, with eWIE_Begin as the default.
        /// </summary>
        public enum EWorkIndicatorEvent {
                eWIE_Begin = 0,
                eWIE_Update,
                eWIE_End
            };
        
        /// <summary>
        /// eWIT_Undefined is -1, so default(EWorkIndicatorTask) is 0, which is
        /// eWIT_CalcModelCreate, not Undefined. A "no task" state must assign eWIT_Undefined
        /// explicitly. The implicit values continue from 0 to eWIT_AnalyzingCavity at 35.
        /// </summary>
        public enum EWorkIndicatorTask {
                eWIT_Undefined = -1,
                eWIT_CalcModelCreate = 0,
                eWIT_CalcInitialProposal,
                eWIT_CalcMillPreview,
                eWIT_StartTool,
                eWIT_ApplyTool,
                eWIT_StopTool,
                eWIT_UpdateDeviceStatusMill,
                eWIT_UpdateDeviceStatusConfig,
                eWIT_DownloadDeviceHexFile,
                eWIT_InitConnectPortal,
                eWIT_RegisteringBuccal,
                eWIT_ModelAxis,
                eWIT_ResetRestorations,
                eWIT_InsertionAxis,
                eWIT_ResetSingleRestoration,
                eWIT_CalcMillModelGenPreview,
                eWIT_ModelGenInitializeSegments,
                eWIT_StartToolCOI,
                eWIT_StopToolCOI,
                eWIT_ApplyToolCOI,
                eWIT_AcquireField,
                eWIT_AcquisitionProcessing,
                eWIT_ModelGenSegmentation,
                eWIT_FindingScanbody,
                eWIT_ConfigCameraCalibration,
                eWIT_ConfigFirmwareUpload,
                eWIT_SmileDesign,
                eWIT_AcquisitionCapturing,
                eWIT_ComputingSettling,
                eWIT_ResetBuccalRegistration,
                eWIT_InitBuccalRegistration,
                eWIT_NestingConnection,
                eWIT_ManualRegistration,
                eWIT_ProcessingConstruction,
                eWIT_BioJaw,
                eWIT_AnalyzingCavity
            };
        
        /// <summary>
        /// The members use the eWMML2R_ prefix and take the values 0, 1 and 2.
        /// </summary>
        public enum EWorkflowMessageMapCAD {
                eWMML2R_ActivateElement = 0,
                eWMML2R_SetCamera,
                eWMML2R_Zoom
            };
        
        /// <summary>
        /// eWMML1_Unknown is -1, so the default value 0 is eWMML1_Save. The implicit members after
        /// Save take 1 to 3 (SaveAs 1, QuitRequest 2, QuitResponse 3). After that, each member is
        /// set explicitly.
        /// </summary>
        public enum EWorkflowMessageMapLevel1 {
                eWMML1_Unknown = -1,
                eWMML1_Save = 0,
                eWMML1_SaveAs,
                eWMML1_QuitRequest,
                eWMML1_QuitResponse,
                /// <summary>
                /// The activation messages start at 10 and go up in steps of 10. The unused numbers
                /// in between mean a cast from an arbitrary integer can produce an undefined value.
                /// </summary>
                eWMML1_AdministrationActivate = 10,
                eWMML1_AcquisitionActivate = 20,
                eWMML1_MarginActivate = 30,
                eWMML1_RestorationActivate = 40,
                eWMML1_MillActivate = 50,
                eWMML1_PortalActivate = 60,
                eWMML1_StackCollectActivate = 70,
                eWMML1_StackDesignActivate = 80,
                eWMML1_StackMillActivate = 90,
                /// <summary>
                /// eWMML1_StackImport is 100 and eWMML1_StackExport is 105, the only step of 5 in
                /// this enum.
                /// </summary>
                eWMML1_StackImport = 100,
                eWMML1_StackExport = 105,
                /// <summary>
                /// The values jump from 105 to 200 here, then rise in steps of 10 up to
                /// eWMML1_QuickHelpActivate at 350.
                /// </summary>
                eWMML1_ConfigurationActivate = 200,
                eWMML1_AboutCaseActivate = 210,
                eWMML1_CloseCaseActivate = 220,
                eWMML1_RecentFileListActivate = 230,
                eWMML1_StartApplication = 240,
                eWMML1_LicensemanagmentActivate = 250,
                eWMML1_HelpActivate = 260,
                eWMML1_ProductHomepageActivate = 270,
                eWMML1_AdministrationPlugins = 280,
                eWMML1_ShowAboutDialog = 290,
                eWMML1_AboutDialogClosed = 300,
                eWMML1_UnhandledExceptionFailure = 310,
                eWMML1_CloseActiveJobActivate = 320,
                eWMML1_AddJobActivate = 330,
                eWMML1_SaveActive = 340,
                eWMML1_QuickHelpActivate = 350
            };
        
        /// <summary>
        /// The area members take 0 to 9. eWMML2A_StartAcquisition restarts the count at 20, so
        /// StopAcquisition is 21, Capture 22, DeleteLastCaptured 23, ControlDevice 24,
        /// DeviceConnection 25 and SelectDevice 26. eWMML2A_ActivateArea is set to 30, leaving 27
        /// to 29 unused.
        /// </summary>
        public enum EWorkflowMessageMapLevel2Acquisition {
                eWMML2A_AreaLowerJaw = 0,
                eWMML2A_AreaUpperJaw,
                eWMML2A_AreaBuccalReg,
                eWMML2A_AreaBiogenRefLower,
                eWMML2A_AreaBiogenRefUpper,
                eWMML2A_AreaGingivaMaskLower,
                eWMML2A_AreaGingivaMaskUpper,
                eWMML2A_AreaPreOpLower,
                eWMML2A_AreaPreOpUpper,
                eWMML2A_AreaArticulationReg,
                eWMML2A_StartAcquisition = 20,
                eWMML2A_StopAcquisition,
                eWMML2A_Capture,
                eWMML2A_DeleteLastCaptured,
                eWMML2A_ControlDevice,
                eWMML2A_DeviceConnection,
                eWMML2A_SelectDevice,
                eWMML2A_ActivateArea = 30
            };
        
        /// <summary>
        /// The members share the eWMML2A_ prefix with the acquisition map, but they belong to a
        /// different type, so the names do not clash. The values run implicitly from 0 (CaseCreate)
        /// to 22 (VirtualSeatingExportLayer). The integer 0 here means eWMML2A_CaseCreate, but in
        /// the acquisition map it means eWMML2A_AreaLowerJaw.
        /// </summary>
        public enum EWorkflowMessageMapLevel2Administration {
                eWMML2A_CaseCreate = 0,
                eWMML2A_CaseDelete,
                eWMML2A_CaseOpen,
                eWMML2A_CaseClose,
                eWMML2A_CaseImport,
                eWMML2A_CaseExport,
                eWMML2A_RestorationCreate,
                eWMML2A_RestorationDelete,
                eWMML2A_ElementModify,
                eWMML2A_ElementsModifyAccept,
                eWMML2A_ElementsModifyCancel,
                eWMML2A_ElementsModifyStart,
                eWMML2A_PatientDelete,
                eWMML2A_PatientModifyAccept,
                eWMML2A_PatientModifyCancel,
                eWMML2A_PatientModifyStart,
                eWMML2A_PatientSelect,
                eWMML2A_PatientUnselect,
                eWMML2A_ToothSelect,
                eWMML2A_ToothUnselect,
                eWMML2A_DefineRestoration,
                eWMML2A_ActiveJobClose,
                eWMML2A_VirtualSeatingExportLayer
            };
        
        /// <summary>
        /// Numbering starts at 1: BreakMilling 1, OnStopMilling 2, OnBreakMilling 3. The default
        /// value 0 therefore matches no member.
        /// </summary>
        public enum EWorkflowMessageMapLevel2Mill {
                eWMML2M_BreakMilling = 1,
                eWMML2M_OnStopMilling,
                eWMML2M_OnBreakMilling
            };
        
        /// <summary>
        /// The values are 1 and 2, with no member at 0.
        /// </summary>
        public enum EWorkflowMessageMapLevel2StackCollect {
                eWMML2SC_StackElementImport = 1,
                eWMML2SC_StackElementExport
            };
        
        /// <summary>
        /// The only member is 1.
        /// </summary>
        public enum EWorkflowMessageMapLevel2StackDesign {
                eWMML2M_DUMMYStackDesign = 1
            };
        
        /// <summary>
        /// eWMML3M_FirstMessage and eWMML3M_Back are both 0, and the implicit count continues from
        /// Back. Forward is 1, Undo 7, OK 8, Cancel 9, and so on up to eWMML3M_FirstTool at 24.
        /// </summary>
        public enum EWorkflowMessageMapLevel3Margin {
                eWMML3M_FirstMessage = 0,
                eWMML3M_Back = 0,
                eWMML3M_Forward,
                eWMML3M_ReferenceToothCorrelation,
                eWMML3M_ReferenceToothCenter,
                eWMML3M_ReferenceToothCenterAfterLoad,
                eWMML3M_ReferenceToothCenterReset,
                eWMML3M_ReferenceToothRecomputeCopyLine,
                eWMML3M_Undo,
                eWMML3M_OK,
                eWMML3M_Cancel,
                eWMML3M_InsertionAxis,
                eWMML3M_InsertionAxisDone,
                eWMML3M_RestorationAxis,
                eWMML3M_RestorationAxisDone,
                eWMML3M_InsertionAxisVisualization,
                eWMML3M_InsertionAxisLookAt,
                eWMML3M_InsertionAxisReset,
                eWMML3M_TrimReset,
                eWMML3M_AutoTrim,
                eWMML3M_AutoBuccReg,
                eWMML3M_ModelGenCavity,
                eWMML3M_ToolSelectionStart,
                eWMML3M_ToolStop,
                eWMML3M_NoTool,
                eWMML3M_FirstTool,
                /// <summary>
                /// The explicit 24 to 29 continue where the implicit count stopped, so
                /// eWMML3M_FirstTool and eWMML3M_ToolCut are both 24 and compare equal.
                /// </summary>
                eWMML3M_ToolCut = 24,
                eWMML3M_ToolReplace = 25,
                eWMML3M_ToolSmooth = 26,
                eWMML3M_ToolFormAdd = 27,
                eWMML3M_ToolFormSubtract = 28,
                eWMML3M_ToolSmileDesignGuideline = 29,
                eWMML3M_ActivatePreparationAnalysis = 30,
                eWMML3M_AfterTool = 31,
                /// <summary>
                /// eWMML3M_NumMessages is 31, the same as eWMML3M_AfterTool, so the two names
                /// compare equal.
                /// </summary>
                eWMML3M_NumMessages = 31
            };
        
        /// <summary>
        /// eWMML3R_FirstMessage and eWMML3R_Undefined are both 0. The implicit count then runs from
        /// Back at 1 to Cancel at 13, which makes eWMML3R_NumMessages 14.
        /// </summary>
        public enum EWorkflowMessageMapLevel3Restoration {
                eWMML3R_FirstMessage = 0,
                eWMML3R_Undefined = 0,
                eWMML3R_Back,
                eWMML3R_Forward,
                eWMML3R_ResetElement,
                eWMML3R_ResetBaseLine,
                eWMML3R_UpdateRestoration,
                eWMML3R_SelectionChanged,
                eWMML3R_ToolSelectionStart,
                eWMML3R_ComputeDrillKeySupport,
                eWMML3R_ComputeDrillTemplate,
                eWMML3R_Undo,
                eWMML3R_Reset,
                eWMML3R_OK,
                eWMML3R_Cancel,
                eWMML3R_NumMessages
            };
        
        /// <summary>
        /// The implicit values run from 0 (eALVO_IntensityView) to 25 (eALVO_FileCaptureImport).
        /// Inserting a member shifts every later value.
        /// </summary>
        public enum SiEAcqLiveViewOption {
                eALVO_IntensityView = 0,
                eALVO_HighView,
                eALVO_VoiceCommands,
                eALVO_inEosCaptureGrid,
                eALVO_inEosCaptureFree,
                eALVO_inEosCaptureRotation,
                eALVO_inEos2CaptureJaw,
                eALVO_inEos2CaptureTripleTray,
                eALVO_inEos2CaptureFree,
                eALVO_inEos2CaptureRotation,
                eALVO_inEos2CaptureGyration,
                eALVO_inEos2CaptureScanbody,
                eALVO_inEos2CaptureJawROI,
                eALVO_inEos2CaptureJawComplete,
                eALVO_inEos2CaptureJawReduced,
                eALVO_inEos2CaptureTTROI,
                eALVO_inEos2CaptureTTComplete,
                eALVO_inEos2CaptureTTReduced,
                eALVO_inEos2CaptureFreeManual,
                eALVO_inEos2CaptureFreeAuto,
                eALVO_inEos2CaptureRotation60,
                eALVO_inEos2CaptureRotation75,
                eALVO_inEos2CaptureRotationMulti,
                eALVO_inEos2CaptureRotationSingle,
                eALVO_inEos2CaptureRotMouse,
                eALVO_FileCaptureImport
            };
        
        /// <summary>
        /// eM_Ignore is 0 and is the default. Activate is 1 and Deactivate is 2.
        /// </summary>
        public enum SiEActivationMode {
                eM_Ignore = 0,
                eM_Activate,
                eM_Deactivate
            };
        
        /// <summary>
        /// eCS_Undefined is 0, and the shapes count up to eCS_Count at 15. The six members declared
        /// after eCS_Count continue at 16 to 21, so eCS_Count does not equal the number of members.
        /// </summary>
        public enum SiEAdvancedCursorShapes {
                eCS_Undefined = 0,
                eCS_Default,
                eCS_HourGlass,
                eCS_AppStarting,
                eCS_Hand,
                eCS_UpArrow,
                eCS_Cross,
                eCS_No,
                eCS_Help,
                eCS_Text,
                eCS_Size,
                eCS_SizeDiagDown,
                eCS_SizeDiagUp,
                eCS_SizeHorizontal,
                eCS_SizeVertical,
                eCS_Count,
                eCS_ToolFormAdd,
                eCS_ToolFormSubtract,
                eCS_ToolFormSmooth,
                eCS_ToolForm3D,
                eCS_ToolFormAutoform3D,
                eCS_CCT
            };
        
        /// <summary>
        /// The implicit values are 0 to 3, with eACT_Select as the default.
        /// </summary>
        public enum SiEAreaSelectionType {
                eACT_Select = 0,
                eACT_Copy,
                eACT_Move,
                eACT_Delete
            };
        
        /// <summary>
        /// The values are contiguous from eBIT_Unknown at 0 to eBIT_VirtualSeatingDeleteLayer at
        /// 117. Every member after an insertion point would be renumbered.
        /// </summary>
        public enum SiEBagelItemType {
                eBIT_Unknown = 0,
                eBIT_Dummy,
                eBIT_ToolCutAcquisition,
                eBIT_ToolJawLineROIAcquisition,
                eBIT_ToolJawLinePositioningAcquisition,
                eBIT_ToolJawLineCheckAcquisition,
                eBIT_ToolCut,
                eBIT_ToolCutOutside,
                eBIT_ToolCutInside,
                eBIT_ToolCutLaterally,
                eBIT_ToolReplace,
                eBIT_ToolSmooth,
                eBIT_ToolCOIForm,
                eBIT_ToolForm,
                eBIT_ToolFormAdd,
                eBIT_ToolFormSubtract,
                eBIT_ToolFormStrength,
                eBIT_ToolFormDiameter,
                eBIT_ToolMove,
                eBIT_ToolMoveTransRot,
                eBIT_ToolMoveTranslation,
                eBIT_ToolMoveRotation,
                eBIT_ToolMoveScaling,
                eBIT_ToolMoveBoxSphere,
                eBIT_ToolPositionBox,
                eBIT_ToolRotateSphere,
                eBIT_ToolMoveComplete,
                eBIT_ToolContour,
                eBIT_ToolSprue,
                eBIT_ToolSpruePosition,
                eBIT_ToolsMillMove,
                eBIT_ToolBlockRotate,
                eBIT_ToolBlockPosition,
                eBIT_ToolBlockMove,
                eBIT_ToolEnterMargin,
                eBIT_ToolEditMargin,
                eBIT_ToolDeleteMargin,
                eBIT_ToolEnterTrimline,
                eBIT_ToolResetModel,
                eBIT_ToolShape,
                eBIT_ToolShapeCircular,
                eBIT_ToolShapeAnatomic,
                eBIT_ToolReduce,
                eBIT_ToolBioSlider,
                eBIT_ToolRecalculateRestoration,
                eBIT_ToolRecalculateRestorationStartMenu,
                eBIT_ToolContactsStartMenu,
                eBIT_ToolManualRegistration,
                eBIT_ToolBuccalCorrelation,
                eBIT_ToolModelAxis,
                eBIT_ToolModelAxisDefineToothCenters,
                eBIT_ToolModelAxisDefineMissing,
                eBIT_ToolSettling,
                eBIT_ToolBucRegMoveJaw,
                eBIT_ToolRestorationAxis,
                eBIT_ToolConnectorLines,
                eBIT_ToolConnectorEditLine,
                eBIT_ToolConnectorDragLine,
                eBIT_ToolConnectorMove,
                eBIT_ToolConnectorPosition,
                eBIT_ToolConnectorScale,
                eBIT_ToolContact,
                eBIT_ToolContactMesial,
                eBIT_ToolContactDistal,
                eBIT_ToolContactOcclusal,
                eBIT_ToolContactFGP,
                eBIT_ToolManualContact,
                eBIT_ToolGroupSplit,
                eBIT_ToolSplit,
                eBIT_ToolUnSplit,
                eBIT_ToolGingivaAdjustment,
                eBIT_ToolIncisalVariation,
                eBIT_ToolEditPonticBase,
                eBIT_ToolPonticBaseEditLine,
                eBIT_ToolPonticBaseDragLine,
                eBIT_ToolLockTools,
                eBIT_ModelGenOrientation,
                eBIT_ModelGenSegmentation,
                eBIT_ModelGenDitching,
                eBIT_ModelGenPinning,
                eBIT_ModelGenExport,
                eBIT_ToolAttachmentIntersect,
                eBIT_ToolBioJawInteractivePositioning,
                eBIT_ToolBioJawMorphology,
                eBIT_ToolSmileDesignLoadPicture,
                eBIT_ToolSmileDesignFeaturePoints,
                eBIT_ToolSmileDesignLatheralCanthiDistance,
                eBIT_ToolSmileDesignGuideline,
                eBIT_ToolModelAnalysisFeatures,
                eBIT_ToolModelAnalysisStopLines,
                eBIT_ToolStackDesignConnector,
                eBIT_ToolStackDesignConnectorAdd,
                eBIT_ToolStackDesignConnectorRemove,
                eBIT_ToolStackDesignConnectorMove,
                eBIT_ToolStackDesignPositionMove,
                eBIT_ToolStackDesignPositionTilt,
                eBIT_ToolStackSinterSupport,
                eBIT_ToolStackMillQuality,
                eBIT_ToolDrillTemplateTrim,
                eBIT_ToolStackZPosition,
                eBIT_EditBaseLine,
                eBIT_PickScanbody,
                eBIT_ToolCopyLine,
                eBIT_ToolPickPoint,
                eBIT_ToolDrillTemplateSnapIn,
                eBIT_ToolDrillKeySupport,
                eBIT_ToolDrillTemplateBlock,
                eBIT_ToolSeatingArea,
                eBIT_ToolPreparationAnalysis,
                eBIT_ToolInspectionWindow,
                eBIT_ToolNothing,
                eBIT_ToolReset,
                eBIT_ToolUndo,
                eBIT_ToolClose,
                eBIT_ToolSlider,
                eBIT_VirtualSeatingSeatLayer,
                eBIT_VirtualSeatingSwitchLayer,
                eBIT_VirtualSeatingDeleteLayer
            };
        
        /// <summary>
        /// Each member's value equals the number in its name. For example,
        /// (int)SiEBaudRates.eBR_9600 is 9600, so a cast gives the rate directly. No member is 0.
        /// </summary>
        public enum SiEBaudRates {
                eBR_50 = 50,
                eBR_300 = 300,
                eBR_1200 = 1200,
                eBR_2400 = 2400,
                eBR_4800 = 4800,
                eBR_9600 = 9600,
                eBR_19200 = 19200,
                eBR_38400 = 38400,
                eBR_57600 = 57600,
                eBR_115200 = 115200,
                eBR_230400 = 230400,
                eBR_460800 = 460800,
                eBR_500000 = 500000
            };
        
        /// <summary>
        /// Only 2 and 6 are defined, so the default value 0 and the values in between have no name.
        /// </summary>
        public enum SiEBlockStatusIcon {
                eBSI_Warning = 2,
                eBSI_Default = 6
            };
        
        /// <summary>
        /// eBC_ConditionUnknown is -1, so an unset value is 0, which is eBC_ConditionOK. The
        /// remaining conditions take 1 (Blunt) to 7 (Replaced) implicitly.
        /// </summary>
        public enum SiEBurCondition {
                eBC_ConditionUnknown = -1,
                eBC_ConditionOK = 0,
                eBC_ConditionBlunt,
                eBC_ConditionBroken,
                eBC_ConditionWrongTypeDetected,
                eBC_ConditionDamaged,
                eBC_ConditionSlipping,
                eBC_ConditionNew,
                eBC_ConditionReplaced
            };
        
        public enum SiECaseInfoType {
                eCIT_Unknown = 0,
                eCIT_Case,
                eCIT_Video,
                eCIT_Picture
            };
        
        /// <summary>
        /// eCLP_Ignore is -1 and eCLP_Allowed is the default 0. The values 1 to 7 and 9 are Denied
        /// names, while 8 is an Allowed name. So a check such as value &gt; 0 would wrongly treat
        /// eCLP_Allowed_Connect as a denial.
        /// </summary>
        public enum SiECaseLoadPermission {
                eCLP_Ignore = -1,
                eCLP_Allowed = 0,
                eCLP_Denied_PAYG = 1,
                eCLP_Denied_ACDI = 2,
                eCLP_Denied_Portal = 3,
                eCLP_Denied_InLab = 4,
                eCLP_Denied_Cerec = 5,
                eCLP_Denied_Connect = 6,
                eCLP_Denied_Unknown = 7,
                eCLP_Allowed_Connect = 8,
                eCLP_Denied_CerecPremium = 9
            };
        
        /// <summary>
        /// The explicit values run from 0 to 5, and eCGT_Ignore at 0 is the default.
        /// </summary>
        public enum SiECerecGuideType {
                eCGT_Ignore = 0,
                eCGT_CerecGuide = 1,
                eCGT_CerecMCXL = 2,
                eCGT_inLabDMU = 3,
                eCGT_SLAExport = 4,
                eCGT_CerecMCX = 5
            };
        
        /// <summary>
        /// The sign gives the direction: -1 for decrease, 0 for none, 1 for increase. eCD_Ignore at
        /// -2 lies below Decrease, so a plain value &lt; 0 test matches both of them.
        /// </summary>
        public enum SiEColorDeviation {
                eCD_Ignore = -2,
                eCD_Decrease = -1,
                eCD_NoDeviation = 0,
                eCD_Increase = 1
            };
        
        /// <summary>
        /// The explicit values are 0 to 7, and eC_ConfigUnknown at 0 is the default.
        /// </summary>
        public enum SiEConfig {
                eC_ConfigUnknown = 0,
                eC_Parameters = 1,
                eC_Devices = 2,
                eC_Network = 3,
                eC_Interface = 4,
                eC_Options = 5,
                eC_Plugins = 6,
                eC_Settings = 7
            };
        
        /// <summary>
        /// The explicit values run contiguously from 0 to 22. Because eCO_OdontogramUSA is 0, an
        /// unset variable of this type names a real option rather than an empty marker.
        /// </summary>
        public enum SiEConfigOptions {
                eCO_OdontogramUSA = 0,
                eCO_OpenConnectPortal = 1,
                eCO_ShowParameterBeforeRestorationCalculation = 2,
                eCO_ActivateBiteRegistration = 3,
                eCO_WarningMessages = 4,
                eCO_SidexisDatabase = 5,
                eCO_RestorationCalculation = 6,
                eCO_ToolAid = 7,
                eCO_Language = 8,
                eCO_AutoPrintLegend = 9,
                eCO_ShowLegendAfterMill = 10,
                eCO_AutoGenerateStackName = 11,
                eCO_AutoAddToStack = 12,
                eCO_AutoPosition = 13,
                eCO_VirtualArticulator = 14,
                eCO_SmileDesign = 15,
                eCO_VirtualSeating = 16,
                eCO_ActivateShaping = 17,
                eCO_ConfigMaterial = 18,
                eCO_ActivateDMU = 19,
                eCO_DefineGenericMachines = 20,
                eCO_EvvovikServer = 21,
                eCO_MaterialFavorits = 22
            };
    }
}
