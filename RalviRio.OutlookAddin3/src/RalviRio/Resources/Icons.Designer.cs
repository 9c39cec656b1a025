namespace RalviRio.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed class Icons {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Icons() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RalviRio.Resources.Icons", typeof(Icons).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static System.Drawing.Bitmap ArrowDown11x4 {
            get {
                object obj = ResourceManager.GetObject("ArrowDown11x4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ArrowRight16 {
            get {
                object obj = ResourceManager.GetObject("ArrowRight16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap AuditEventType16 {
            get {
                object obj = ResourceManager.GetObject("AuditEventType16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Backup16 {
            get {
                object obj = ResourceManager.GetObject("Backup16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Backup32 {
            get {
                object obj = ResourceManager.GetObject("Backup32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Backup48 {
            get {
                object obj = ResourceManager.GetObject("Backup48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap CabinetOpen16 {
            get {
                object obj = ResourceManager.GetObject("CabinetOpen16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Certificate16 {
            get {
                object obj = ResourceManager.GetObject("Certificate16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Certificate48 {
            get {
                object obj = ResourceManager.GetObject("Certificate48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ChartPie16 {
            get {
                object obj = ResourceManager.GetObject("ChartPie16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ChartPie48 {
            get {
                object obj = ResourceManager.GetObject("ChartPie48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Clock16 {
            get {
                object obj = ResourceManager.GetObject("Clock16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Clock32 {
            get {
                object obj = ResourceManager.GetObject("Clock32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Clock48 {
            get {
                object obj = ResourceManager.GetObject("Clock48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap CodesOfLaw16 {
            get {
                object obj = ResourceManager.GetObject("CodesOfLaw16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap CodesOfLaw48 {
            get {
                object obj = ResourceManager.GetObject("CodesOfLaw48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Connection16 {
            get {
                object obj = ResourceManager.GetObject("Connection16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Connection48 {
            get {
                object obj = ResourceManager.GetObject("Connection48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ConnectionDelete16 {
            get {
                object obj = ResourceManager.GetObject("ConnectionDelete16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Console16 {
            get {
                object obj = ResourceManager.GetObject("Console16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ConsoleNetwork16 {
            get {
                object obj = ResourceManager.GetObject("ConsoleNetwork16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Copy16 {
            get {
                object obj = ResourceManager.GetObject("Copy16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap CPU16 {
            get {
                object obj = ResourceManager.GetObject("CPU16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Cross16 {
            get {
                object obj = ResourceManager.GetObject("Cross16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Cut16 {
            get {
                object obj = ResourceManager.GetObject("Cut16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Data16 {
            get {
                object obj = ResourceManager.GetObject("Data16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Data32 {
            get {
                object obj = ResourceManager.GetObject("Data32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Data48 {
            get {
                object obj = ResourceManager.GetObject("Data48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DataCopy16 {
            get {
                object obj = ResourceManager.GetObject("DataCopy16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DataCopy48 {
            get {
                object obj = ResourceManager.GetObject("DataCopy48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DataCurrent32 {
            get {
                object obj = ResourceManager.GetObject("DataCurrent32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DataDisabled16 {
            get {
                object obj = ResourceManager.GetObject("DataDisabled16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DataDisabled32 {
            get {
                object obj = ResourceManager.GetObject("DataDisabled32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DataDisabled48 {
            get {
                object obj = ResourceManager.GetObject("DataDisabled48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DataError32 {
            get {
                object obj = ResourceManager.GetObject("DataError32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DataForbidden32 {
            get {
                object obj = ResourceManager.GetObject("DataForbidden32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DataGear16 {
            get {
                object obj = ResourceManager.GetObject("DataGear16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DataGear32 {
            get {
                object obj = ResourceManager.GetObject("DataGear32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DataGear48 {
            get {
                object obj = ResourceManager.GetObject("DataGear48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DataKey48 {
            get {
                object obj = ResourceManager.GetObject("DataKey48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DataLock32 {
            get {
                object obj = ResourceManager.GetObject("DataLock32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DataMail16 {
            get {
                object obj = ResourceManager.GetObject("DataMail16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DataMail32 {
            get {
                object obj = ResourceManager.GetObject("DataMail32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DataMail48 {
            get {
                object obj = ResourceManager.GetObject("DataMail48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DataNew48 {
            get {
                object obj = ResourceManager.GetObject("DataNew48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DataNext16 {
            get {
                object obj = ResourceManager.GetObject("DataNext16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DataScroll16 {
            get {
                object obj = ResourceManager.GetObject("DataScroll16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DataScroll48 {
            get {
                object obj = ResourceManager.GetObject("DataScroll48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DataSearch16 {
            get {
                object obj = ResourceManager.GetObject("DataSearch16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DataSearch48 {
            get {
                object obj = ResourceManager.GetObject("DataSearch48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DataVerify16 {
            get {
                object obj = ResourceManager.GetObject("DataVerify16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DataVerify32 {
            get {
                object obj = ResourceManager.GetObject("DataVerify32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DataVerify48 {
            get {
                object obj = ResourceManager.GetObject("DataVerify48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DateTime16 {
            get {
                object obj = ResourceManager.GetObject("DateTime16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DebugMenu16 {
            get {
                object obj = ResourceManager.GetObject("DebugMenu16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Delete16 {
            get {
                object obj = ResourceManager.GetObject("Delete16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DirectorySync16 {
            get {
                object obj = ResourceManager.GetObject("DirectorySync16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DirectorySync32 {
            get {
                object obj = ResourceManager.GetObject("DirectorySync32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap DirectorySync48 {
            get {
                object obj = ResourceManager.GetObject("DirectorySync48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Error16 {
            get {
                object obj = ResourceManager.GetObject("Error16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Error32 {
            get {
                object obj = ResourceManager.GetObject("Error32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Exchange16 {
            get {
                object obj = ResourceManager.GetObject("Exchange16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Exchange32 {
            get {
                object obj = ResourceManager.GetObject("Exchange32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Exchange48 {
            get {
                object obj = ResourceManager.GetObject("Exchange48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Exit32 {
            get {
                object obj = ResourceManager.GetObject("Exit32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Export16 {
            get {
                object obj = ResourceManager.GetObject("Export16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Export32 {
            get {
                object obj = ResourceManager.GetObject("Export32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Export48 {
            get {
                object obj = ResourceManager.GetObject("Export48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap FileIconBlank16 {
            get {
                object obj = ResourceManager.GetObject("FileIconBlank16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap FileSystem16 {
            get {
                object obj = ResourceManager.GetObject("FileSystem16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap FileSystem32 {
            get {
                object obj = ResourceManager.GetObject("FileSystem32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap FileSystem48 {
            get {
                object obj = ResourceManager.GetObject("FileSystem48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Filter16 {
            get {
                object obj = ResourceManager.GetObject("Filter16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Filter32 {
            get {
                object obj = ResourceManager.GetObject("Filter32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Filter48 {
            get {
                object obj = ResourceManager.GetObject("Filter48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap FilterDate16 {
            get {
                object obj = ResourceManager.GetObject("FilterDate16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap FilterRead16 {
            get {
                object obj = ResourceManager.GetObject("FilterRead16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Flash16 {
            get {
                object obj = ResourceManager.GetObject("Flash16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Folder16 {
            get {
                object obj = ResourceManager.GetObject("Folder16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap FolderClosed16 {
            get {
                object obj = ResourceManager.GetObject("FolderClosed16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap FolderClosedGray16 {
            get {
                object obj = ResourceManager.GetObject("FolderClosedGray16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap FolderClosedUser16 {
            get {
                object obj = ResourceManager.GetObject("FolderClosedUser16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap FolderEmpty32 {
            get {
                object obj = ResourceManager.GetObject("FolderEmpty32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap FolderOpen16 {
            get {
                object obj = ResourceManager.GetObject("FolderOpen16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap FolderSentItems16 {
            get {
                object obj = ResourceManager.GetObject("FolderSentItems16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Forbidden48 {
            get {
                object obj = ResourceManager.GetObject("Forbidden48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Globe16 {
            get {
                object obj = ResourceManager.GetObject("Globe16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Globe32 {
            get {
                object obj = ResourceManager.GetObject("Globe32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Globe48 {
            get {
                object obj = ResourceManager.GetObject("Globe48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap GlobeDown16 {
            get {
                object obj = ResourceManager.GetObject("GlobeDown16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap GlobeDown32 {
            get {
                object obj = ResourceManager.GetObject("GlobeDown32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap GlobeDown48 {
            get {
                object obj = ResourceManager.GetObject("GlobeDown48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap GlobeShape16 {
            get {
                object obj = ResourceManager.GetObject("GlobeShape16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap GoogleMail16 {
            get {
                object obj = ResourceManager.GetObject("GoogleMail16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap GoogleMail32 {
            get {
                object obj = ResourceManager.GetObject("GoogleMail32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap GoogleMail48 {
            get {
                object obj = ResourceManager.GetObject("GoogleMail48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Help16 {
            get {
                object obj = ResourceManager.GetObject("Help16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Home16 {
            get {
                object obj = ResourceManager.GetObject("Home16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap IceWarp16 {
            get {
                object obj = ResourceManager.GetObject("IceWarp16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap IceWarp32 {
            get {
                object obj = ResourceManager.GetObject("IceWarp32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap IceWarp48 {
            get {
                object obj = ResourceManager.GetObject("IceWarp48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Import16 {
            get {
                object obj = ResourceManager.GetObject("Import16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Import32 {
            get {
                object obj = ResourceManager.GetObject("Import32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Import48 {
            get {
                object obj = ResourceManager.GetObject("Import48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Info16 {
            get {
                object obj = ResourceManager.GetObject("Info16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Info32 {
            get {
                object obj = ResourceManager.GetObject("Info32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Kerio16 {
            get {
                object obj = ResourceManager.GetObject("Kerio16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Kerio32 {
            get {
                object obj = ResourceManager.GetObject("Kerio32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Kerio48 {
            get {
                object obj = ResourceManager.GetObject("Kerio48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Key16 {
            get {
                object obj = ResourceManager.GetObject("Key16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Key32 {
            get {
                object obj = ResourceManager.GetObject("Key32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Key48 {
            get {
                object obj = ResourceManager.GetObject("Key48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap KeyEdit48 {
            get {
                object obj = ResourceManager.GetObject("KeyEdit48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap KeyForbidden16 {
            get {
                object obj = ResourceManager.GetObject("KeyForbidden16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap KeyOK48 {
            get {
                object obj = ResourceManager.GetObject("KeyOK48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LightbulbOff48 {
            get {
                object obj = ResourceManager.GetObject("LightbulbOff48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LightbulbOn48 {
            get {
                object obj = ResourceManager.GetObject("LightbulbOn48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Lock16 {
            get {
                object obj = ResourceManager.GetObject("Lock16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Lock32 {
            get {
                object obj = ResourceManager.GetObject("Lock32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Lock48 {
            get {
                object obj = ResourceManager.GetObject("Lock48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Mailbox16 {
            get {
                object obj = ResourceManager.GetObject("Mailbox16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap MailDelete16 {
            get {
                object obj = ResourceManager.GetObject("MailDelete16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap MailDelete32 {
            get {
                object obj = ResourceManager.GetObject("MailDelete32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap MailDelete48 {
            get {
                object obj = ResourceManager.GetObject("MailDelete48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap RalviRioCloud16 {
            get {
                object obj = ResourceManager.GetObject("RalviRioCloud16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap RalviRioCloud32 {
            get {
                object obj = ResourceManager.GetObject("RalviRioCloud32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap RalviRioCloud48 {
            get {
                object obj = ResourceManager.GetObject("RalviRioCloud48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap RalviRioServer16 {
            get {
                object obj = ResourceManager.GetObject("RalviRioServer16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap RalviRioServer32 {
            get {
                object obj = ResourceManager.GetObject("RalviRioServer32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap RalviRioServer48 {
            get {
                object obj = ResourceManager.GetObject("RalviRioServer48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Mbox16 {
            get {
                object obj = ResourceManager.GetObject("Mbox16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Mbox32 {
            get {
                object obj = ResourceManager.GetObject("Mbox32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Mbox48 {
            get {
                object obj = ResourceManager.GetObject("Mbox48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap MDaemon16 {
            get {
                object obj = ResourceManager.GetObject("MDaemon16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap MDaemon32 {
            get {
                object obj = ResourceManager.GetObject("MDaemon32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap MDaemon48 {
            get {
                object obj = ResourceManager.GetObject("MDaemon48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap MfaCode16 {
            get {
                object obj = ResourceManager.GetObject("MfaCode16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Microsoft36516 {
            get {
                object obj = ResourceManager.GetObject("Microsoft36516", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Microsoft36532 {
            get {
                object obj = ResourceManager.GetObject("Microsoft36532", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Microsoft36548 {
            get {
                object obj = ResourceManager.GetObject("Microsoft36548", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap NoSpamProxy16 {
            get {
                object obj = ResourceManager.GetObject("NoSpamProxy16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap NoSpamProxy32 {
            get {
                object obj = ResourceManager.GetObject("NoSpamProxy32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap NoSpamProxy48 {
            get {
                object obj = ResourceManager.GetObject("NoSpamProxy48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Notepad16 {
            get {
                object obj = ResourceManager.GetObject("Notepad16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Outlook16 {
            get {
                object obj = ResourceManager.GetObject("Outlook16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Outlook32 {
            get {
                object obj = ResourceManager.GetObject("Outlook32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Outlook48 {
            get {
                object obj = ResourceManager.GetObject("Outlook48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Password16Shape {
            get {
                object obj = ResourceManager.GetObject("Password16Shape", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Password48 {
            get {
                object obj = ResourceManager.GetObject("Password48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Paste16 {
            get {
                object obj = ResourceManager.GetObject("Paste16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Pause16 {
            get {
                object obj = ResourceManager.GetObject("Pause16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Play16 {
            get {
                object obj = ResourceManager.GetObject("Play16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap PlugUSB32 {
            get {
                object obj = ResourceManager.GetObject("PlugUSB32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Preferences16 {
            get {
                object obj = ResourceManager.GetObject("Preferences16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap PreferencesEdit16 {
            get {
                object obj = ResourceManager.GetObject("PreferencesEdit16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap PreferencesEdit32 {
            get {
                object obj = ResourceManager.GetObject("PreferencesEdit32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Print16 {
            get {
                object obj = ResourceManager.GetObject("Print16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Question16 {
            get {
                object obj = ResourceManager.GetObject("Question16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Question32 {
            get {
                object obj = ResourceManager.GetObject("Question32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap RebuildIndex16 {
            get {
                object obj = ResourceManager.GetObject("RebuildIndex16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap RebuildIndex32 {
            get {
                object obj = ResourceManager.GetObject("RebuildIndex32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap RebuildIndex48 {
            get {
                object obj = ResourceManager.GetObject("RebuildIndex48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap RecycleBin16 {
            get {
                object obj = ResourceManager.GetObject("RecycleBin16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Refresh16 {
            get {
                object obj = ResourceManager.GetObject("Refresh16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Run16 {
            get {
                object obj = ResourceManager.GetObject("Run16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Save16 {
            get {
                object obj = ResourceManager.GetObject("Save16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Schedule16 {
            get {
                object obj = ResourceManager.GetObject("Schedule16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Scroll16 {
            get {
                object obj = ResourceManager.GetObject("Scroll16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap SeaMonkey16 {
            get {
                object obj = ResourceManager.GetObject("SeaMonkey16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap SeaMonkey32 {
            get {
                object obj = ResourceManager.GetObject("SeaMonkey32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap SeaMonkey48 {
            get {
                object obj = ResourceManager.GetObject("SeaMonkey48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Search16 {
            get {
                object obj = ResourceManager.GetObject("Search16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Search32 {
            get {
                object obj = ResourceManager.GetObject("Search32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Search48 {
            get {
                object obj = ResourceManager.GetObject("Search48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Server32 {
            get {
                object obj = ResourceManager.GetObject("Server32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ServerAdd16 {
            get {
                object obj = ResourceManager.GetObject("ServerAdd16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ServerClientExchange16 {
            get {
                object obj = ResourceManager.GetObject("ServerClientExchange16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ServerClientExchange32 {
            get {
                object obj = ResourceManager.GetObject("ServerClientExchange32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ServerClientExchange48 {
            get {
                object obj = ResourceManager.GetObject("ServerClientExchange48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ServerConnection48 {
            get {
                object obj = ResourceManager.GetObject("ServerConnection48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ServerDelete16 {
            get {
                object obj = ResourceManager.GetObject("ServerDelete16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ServerEdit16 {
            get {
                object obj = ResourceManager.GetObject("ServerEdit16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ServerGlobe48 {
            get {
                object obj = ResourceManager.GetObject("ServerGlobe48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ServerMail16 {
            get {
                object obj = ResourceManager.GetObject("ServerMail16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ServerMail48 {
            get {
                object obj = ResourceManager.GetObject("ServerMail48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ServerPop332 {
            get {
                object obj = ResourceManager.GetObject("ServerPop332", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ServerSmtp32 {
            get {
                object obj = ResourceManager.GetObject("ServerSmtp32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ShowHeaders16 {
            get {
                object obj = ResourceManager.GetObject("ShowHeaders16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Software16 {
            get {
                object obj = ResourceManager.GetObject("Software16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Software48 {
            get {
                object obj = ResourceManager.GetObject("Software48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap StatusReport16 {
            get {
                object obj = ResourceManager.GetObject("StatusReport16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap StatusReport32 {
            get {
                object obj = ResourceManager.GetObject("StatusReport32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap StatusReport48 {
            get {
                object obj = ResourceManager.GetObject("StatusReport48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Stopwatch16 {
            get {
                object obj = ResourceManager.GetObject("Stopwatch16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Stopwatch32 {
            get {
                object obj = ResourceManager.GetObject("Stopwatch32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Stopwatch48 {
            get {
                object obj = ResourceManager.GetObject("Stopwatch48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap SymbolParagraph16 {
            get {
                object obj = ResourceManager.GetObject("SymbolParagraph16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap SymbolParagraph32 {
            get {
                object obj = ResourceManager.GetObject("SymbolParagraph32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap SymbolParagraph48 {
            get {
                object obj = ResourceManager.GetObject("SymbolParagraph48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap TableInfo16 {
            get {
                object obj = ResourceManager.GetObject("TableInfo16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap TableInfo48 {
            get {
                object obj = ResourceManager.GetObject("TableInfo48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Thunderbird16 {
            get {
                object obj = ResourceManager.GetObject("Thunderbird16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Thunderbird32 {
            get {
                object obj = ResourceManager.GetObject("Thunderbird32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Thunderbird48 {
            get {
                object obj = ResourceManager.GetObject("Thunderbird48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Tick16 {
            get {
                object obj = ResourceManager.GetObject("Tick16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap User16 {
            get {
                object obj = ResourceManager.GetObject("User16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap User48 {
            get {
                object obj = ResourceManager.GetObject("User48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap UserAdd16 {
            get {
                object obj = ResourceManager.GetObject("UserAdd16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap UserDelete16 {
            get {
                object obj = ResourceManager.GetObject("UserDelete16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap UserEdit16 {
            get {
                object obj = ResourceManager.GetObject("UserEdit16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap UserLock48 {
            get {
                object obj = ResourceManager.GetObject("UserLock48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap UserNew16Shape {
            get {
                object obj = ResourceManager.GetObject("UserNew16Shape", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap UserNew48 {
            get {
                object obj = ResourceManager.GetObject("UserNew48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Users16 {
            get {
                object obj = ResourceManager.GetObject("Users16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Warning16 {
            get {
                object obj = ResourceManager.GetObject("Warning16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Warning32 {
            get {
                object obj = ResourceManager.GetObject("Warning32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Workplace32 {
            get {
                object obj = ResourceManager.GetObject("Workplace32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
