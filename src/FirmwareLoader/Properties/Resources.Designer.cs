namespace FirmwareLoader.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FirmwareLoader.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string BluetoothAddressParam0 {
            get {
                return ResourceManager.GetString("BluetoothAddressParam0", resourceCulture);
            }
        }
        
        internal static string BluetoothFriendlyNameParam0 {
            get {
                return ResourceManager.GetString("BluetoothFriendlyNameParam0", resourceCulture);
            }
        }
        
        internal static string BootloaderParam0 {
            get {
                return ResourceManager.GetString("BootloaderParam0", resourceCulture);
            }
        }
        
        internal static string ConnectToReader {
            get {
                return ResourceManager.GetString("ConnectToReader", resourceCulture);
            }
        }
        
        internal static string Downloading {
            get {
                return ResourceManager.GetString("Downloading", resourceCulture);
            }
        }
        
        internal static string DownloadSuccessful {
            get {
                return ResourceManager.GetString("DownloadSuccessful", resourceCulture);
            }
        }
        
        internal static string EraseDevice {
            get {
                return ResourceManager.GetString("EraseDevice", resourceCulture);
            }
        }
        
        internal static string FirmwareParam0 {
            get {
                return ResourceManager.GetString("FirmwareParam0", resourceCulture);
            }
        }
        
        internal static string IssuingBluetoothReset {
            get {
                return ResourceManager.GetString("IssuingBluetoothReset", resourceCulture);
            }
        }
        
        internal static string IssuingBluetoothResetHid {
            get {
                return ResourceManager.GetString("IssuingBluetoothResetHid", resourceCulture);
            }
        }
        
        internal static string IssuingBluetoothResetHii {
            get {
                return ResourceManager.GetString("IssuingBluetoothResetHii", resourceCulture);
            }
        }
        
        internal static string IssuingBluetoothResetSpp {
            get {
                return ResourceManager.GetString("IssuingBluetoothResetSpp", resourceCulture);
            }
        }
        
        internal static string LowePowerOperationParam0 {
            get {
                return ResourceManager.GetString("LowePowerOperationParam0", resourceCulture);
            }
        }
        
        internal static string LowPowerAssessment {
            get {
                return ResourceManager.GetString("LowPowerAssessment", resourceCulture);
            }
        }
        
        internal static string NoResponseAssumingBootloader {
            get {
                return ResourceManager.GetString("NoResponseAssumingBootloader", resourceCulture);
            }
        }
        
        internal static string OperationCompleted {
            get {
                return ResourceManager.GetString("OperationCompleted", resourceCulture);
            }
        }
        
        internal static string PressTriggerOnceToWakeReader {
            get {
                return ResourceManager.GetString("PressTriggerOnceToWakeReader", resourceCulture);
            }
        }
        
        internal static string ReaderNotResponding {
            get {
                return ResourceManager.GetString("ReaderNotResponding", resourceCulture);
            }
        }
        
        internal static string SerialParam0 {
            get {
                return ResourceManager.GetString("SerialParam0", resourceCulture);
            }
        }
        
        internal static string SynchroniseClock {
            get {
                return ResourceManager.GetString("SynchroniseClock", resourceCulture);
            }
        }
        
        internal static string VParam0 {
            get {
                return ResourceManager.GetString("VParam0", resourceCulture);
            }
        }
        
        internal static string WaitingForTheReaderToReboot {
            get {
                return ResourceManager.GetString("WaitingForTheReaderToReboot", resourceCulture);
            }
        }
        
        internal static string WarnAppleRepair {
            get {
                return ResourceManager.GetString("WarnAppleRepair", resourceCulture);
            }
        }
    }
}
