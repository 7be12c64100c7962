/*
 * Declares the managed binding of a Java print-settings interface for images. Each property pairs
 * with a Java getter or setter through a RegisterAttribute that holds the Java method name, its
 * JNI type signature and a connector string. The connector names a handler-getter on
 * IPrintImageSettingsInvoker in the com.brother assembly, so every property call is marshalled
 * through that invoker type. Enum-valued properties map to nested Java types of
 * PrintImageSettings, written with "$" in the signatures. PrinterModel is the only property with
 * no registered setter.
 */
using System;
using Android.Runtime;

namespace Com.Brother.Sdk.Lmprinter.Setting
{
    /// <summary>
    /// The empty second argument means the type itself carries no JNI signature. The third argument
    /// names the invoker class the runtime uses to wrap a Java object that has no managed peer, so
    /// that class must keep this exact full name.
    /// </summary>
    [global::Android.Runtime.RegisterAttribute("com/brother/sdk/lmprinter/setting/PrintImageSettings", "", "Com.Brother.Sdk.Lmprinter.Setting.IPrintImageSettingsInvoker")]
    public interface IPrintImageSettings : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable
    {
        /// <summary>
        /// The signature "()L...CompressMode;" means a method that takes no arguments and returns
        /// that nested Java object. The setter's "(L...;)V" takes one such object and returns void.
        /// </summary>
        global::Com.Brother.Sdk.Lmprinter.Setting.PrintImageSettingsCompressMode Compress
        {
            [global::Android.Runtime.RegisterAttribute("getCompress", "()Lcom/brother/sdk/lmprinter/setting/PrintImageSettings$CompressMode;", "GetGetCompressHandler:Com.Brother.Sdk.Lmprinter.Setting.IPrintImageSettingsInvoker, com.brother")]
            get;
            // Setter connectors append the JNI parameter type to the handler name, with "/" and
            // "$" turned into "_". Renaming a handler on the invoker breaks this string.
            [global::Android.Runtime.RegisterAttribute("setCompress", "(Lcom/brother/sdk/lmprinter/setting/PrintImageSettings$CompressMode;)V", "GetSetCompress_Lcom_brother_sdk_lmprinter_setting_PrintImageSettings_CompressMode_Handler:Com.Brother.Sdk.Lmprinter.Setting.IPrintImageSettingsInvoker, com.brother")]
            set;
        }
        /// <summary>
        /// The Java type HorizontalAlignment is exposed under the shorter property name HAlignment.
        /// </summary>
        global::Com.Brother.Sdk.Lmprinter.Setting.PrintImageSettingsHorizontalAlignment HAlignment
        {
            [global::Android.Runtime.RegisterAttribute("getHAlignment", "()Lcom/brother/sdk/lmprinter/setting/PrintImageSettings$HorizontalAlignment;", "GetGetHAlignmentHandler:Com.Brother.Sdk.Lmprinter.Setting.IPrintImageSettingsInvoker, com.brother")]
            get;
            [global::Android.Runtime.RegisterAttribute("setHAlignment", "(Lcom/brother/sdk/lmprinter/setting/PrintImageSettings$HorizontalAlignment;)V", "GetSetHAlignment_Lcom_brother_sdk_lmprinter_setting_PrintImageSettings_HorizontalAlignment_Handler:Com.Brother.Sdk.Lmprinter.Setting.IPrintImageSettingsInvoker, com.brother")]
            set;
        }
        global::Com.Brother.Sdk.Lmprinter.Setting.PrintImageSettingsHalftone Halftone
        {
            [global::Android.Runtime.RegisterAttribute("getHalftone", "()Lcom/brother/sdk/lmprinter/setting/PrintImageSettings$Halftone;", "GetGetHalftoneHandler:Com.Brother.Sdk.Lmprinter.Setting.IPrintImageSettingsInvoker, com.brother")]
            get;
            [global::Android.Runtime.RegisterAttribute("setHalftone", "(Lcom/brother/sdk/lmprinter/setting/PrintImageSettings$Halftone;)V", "GetSetHalftone_Lcom_brother_sdk_lmprinter_setting_PrintImageSettings_Halftone_Handler:Com.Brother.Sdk.Lmprinter.Setting.IPrintImageSettingsInvoker, com.brother")]
            set;
        }
        /// <summary>
        /// "()I" and "(I)V" declare a Java int, so the value crosses as a 32-bit int. No range
        /// check is made on this side.
        /// </summary>
        int HalftoneThreshold
        {
            [global::Android.Runtime.RegisterAttribute("getHalftoneThreshold", "()I", "GetGetHalftoneThresholdHandler:Com.Brother.Sdk.Lmprinter.Setting.IPrintImageSettingsInvoker, com.brother")]
            get;
            // For primitive parameters the handler name gets a single letter ("_I"), not a class
            // path.
            [global::Android.Runtime.RegisterAttribute("setHalftoneThreshold", "(I)V", "GetSetHalftoneThreshold_IHandler:Com.Brother.Sdk.Lmprinter.Setting.IPrintImageSettingsInvoker, com.brother")]
            set;
        }
        /// <summary>
        /// Uses the same int marshalling as HalftoneThreshold, with handler suffix "_IHandler".
        /// </summary>
        int NumCopies
        {
            [global::Android.Runtime.RegisterAttribute("getNumCopies", "()I", "GetGetNumCopiesHandler:Com.Brother.Sdk.Lmprinter.Setting.IPrintImageSettingsInvoker, com.brother")]
            get;
            [global::Android.Runtime.RegisterAttribute("setNumCopies", "(I)V", "GetSetNumCopies_IHandler:Com.Brother.Sdk.Lmprinter.Setting.IPrintImageSettingsInvoker, com.brother")]
            set;
        }
        /// <summary>
        /// The Java methods are getPrintOrientation and setPrintOrientation, but the nested Java
        /// type is only "Orientation". Both names have to match exactly.
        /// </summary>
        global::Com.Brother.Sdk.Lmprinter.Setting.PrintImageSettingsOrientation PrintOrientation
        {
            [global::Android.Runtime.RegisterAttribute("getPrintOrientation", "()Lcom/brother/sdk/lmprinter/setting/PrintImageSettings$Orientation;", "GetGetPrintOrientationHandler:Com.Brother.Sdk.Lmprinter.Setting.IPrintImageSettingsInvoker, com.brother")]
            get;
            [global::Android.Runtime.RegisterAttribute("setPrintOrientation", "(Lcom/brother/sdk/lmprinter/setting/PrintImageSettings$Orientation;)V", "GetSetPrintOrientation_Lcom_brother_sdk_lmprinter_setting_PrintImageSettings_Orientation_Handler:Com.Brother.Sdk.Lmprinter.Setting.IPrintImageSettingsInvoker, com.brother")]
            set;
        }
        global::Com.Brother.Sdk.Lmprinter.Setting.PrintImageSettingsPrintQuality PrintQuality
        {
            [global::Android.Runtime.RegisterAttribute("getPrintQuality", "()Lcom/brother/sdk/lmprinter/setting/PrintImageSettings$PrintQuality;", "GetGetPrintQualityHandler:Com.Brother.Sdk.Lmprinter.Setting.IPrintImageSettingsInvoker, com.brother")]
            get;
            [global::Android.Runtime.RegisterAttribute("setPrintQuality", "(Lcom/brother/sdk/lmprinter/setting/PrintImageSettings$PrintQuality;)V", "GetSetPrintQuality_Lcom_brother_sdk_lmprinter_setting_PrintImageSettings_PrintQuality_Handler:Com.Brother.Sdk.Lmprinter.Setting.IPrintImageSettingsInvoker, com.brother")]
            set;
        }
        /// <summary>
        /// Only a getter is registered, so the model can be read through this interface but not
        /// changed. Its type lives in the parent lmprinter package, not the setting package.
        /// </summary>
        global::Com.Brother.Sdk.Lmprinter.PrinterModel PrinterModel
        {
            [global::Android.Runtime.RegisterAttribute("getPrinterModel", "()Lcom/brother/sdk/lmprinter/PrinterModel;", "GetGetPrinterModelHandler:Com.Brother.Sdk.Lmprinter.Setting.IPrintImageSettingsInvoker, com.brother")]
            get;
        }
        global::Com.Brother.Sdk.Lmprinter.Setting.PrintImageSettingsScaleMode ScaleMode
        {
            [global::Android.Runtime.RegisterAttribute("getScaleMode", "()Lcom/brother/sdk/lmprinter/setting/PrintImageSettings$ScaleMode;", "GetGetScaleModeHandler:Com.Brother.Sdk.Lmprinter.Setting.IPrintImageSettingsInvoker, com.brother")]
            get;
            [global::Android.Runtime.RegisterAttribute("setScaleMode", "(Lcom/brother/sdk/lmprinter/setting/PrintImageSettings$ScaleMode;)V", "GetSetScaleMode_Lcom_brother_sdk_lmprinter_setting_PrintImageSettings_ScaleMode_Handler:Com.Brother.Sdk.Lmprinter.Setting.IPrintImageSettingsInvoker, com.brother")]
            set;
        }
        /// <summary>
        /// "F" is a Java float, so values map to a 32-bit .NET float with no conversion.
        /// </summary>
        float ScaleValue
        {
            [global::Android.Runtime.RegisterAttribute("getScaleValue", "()F", "GetGetScaleValueHandler:Com.Brother.Sdk.Lmprinter.Setting.IPrintImageSettingsInvoker, com.brother")]
            get;
            [global::Android.Runtime.RegisterAttribute("setScaleValue", "(F)V", "GetSetScaleValue_FHandler:Com.Brother.Sdk.Lmprinter.Setting.IPrintImageSettingsInvoker, com.brother")]
            set;
        }
        /// <summary>
        /// The Java getter follows the boolean "is" prefix convention (isSkipStatusCheck), and its
        /// connector is GetIsSkipStatusCheckHandler, not GetGet…. "Z" is the JNI code for boolean.
        /// </summary>
        bool SkipStatusCheck
        {
            [global::Android.Runtime.RegisterAttribute("isSkipStatusCheck", "()Z", "GetIsSkipStatusCheckHandler:Com.Brother.Sdk.Lmprinter.Setting.IPrintImageSettingsInvoker, com.brother")]
            get;
            [global::Android.Runtime.RegisterAttribute("setSkipStatusCheck", "(Z)V", "GetSetSkipStatusCheck_ZHandler:Com.Brother.Sdk.Lmprinter.Setting.IPrintImageSettingsInvoker, com.brother")]
            set;
        }
        /// <summary>
        /// Mirrors HAlignment, using the nested Java type VerticalAlignment.
        /// </summary>
        global::Com.Brother.Sdk.Lmprinter.Setting.PrintImageSettingsVerticalAlignment VAlignment
        {
            [global::Android.Runtime.RegisterAttribute("getVAlignment", "()Lcom/brother/sdk/lmprinter/setting/PrintImageSettings$VerticalAlignment;", "GetGetVAlignmentHandler:Com.Brother.Sdk.Lmprinter.Setting.IPrintImageSettingsInvoker, com.brother")]
            get;
            [global::Android.Runtime.RegisterAttribute("setVAlignment", "(Lcom/brother/sdk/lmprinter/setting/PrintImageSettings$VerticalAlignment;)V", "GetSetVAlignment_Lcom_brother_sdk_lmprinter_setting_PrintImageSettings_VerticalAlignment_Handler:Com.Brother.Sdk.Lmprinter.Setting.IPrintImageSettingsInvoker, com.brother")]
            set;
        }
    }
}
