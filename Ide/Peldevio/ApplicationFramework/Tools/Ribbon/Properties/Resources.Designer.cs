namespace Peldevio.ApplicationFramework.Tools.Ribbon.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(dgk.aair(3690), typeof(Resources).Assembly);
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
        
        internal static System.Drawing.Bitmap Image001 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(3637), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image002 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(3616), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image003 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(3612), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image004 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(3597), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image005 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(1244), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image006 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(1216), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image007 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(1222), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image008 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(1193), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image009 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(1160), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image010 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(1141), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image011 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(1096), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image012 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(1281), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image013 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(1777), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image014 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(1767), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image015 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(1715), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image016 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(1697), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image017 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(1681), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image018 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(1687), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image019 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(1664), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image020 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(1651), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image021 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(1629), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image022 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(1623), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap AuditTrail {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(1602), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image023 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(1597), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image024 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(1590), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image025 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(1572), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image026 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(1553), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image027 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(2034), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image028 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(2038), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image029 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(2029), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image030 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(2009), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image031 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(2002), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image032 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(1988), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image033 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(1981), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image034 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(1963), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image035 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(1958), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image036 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(4681), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image037 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(4674), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Copy {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(4657), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Cut {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(4662), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image038 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(5064), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image039 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(59400), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image040 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(59399), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image041 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(61031), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image042 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(61022), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image043 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(61014), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image044 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(60995), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image045 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(60976), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image046 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(60962), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image047 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(60954), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image048 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(60946), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image049 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(60943), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image050 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(61432), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image051 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(61430), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image052 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(61414), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image053 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(61391), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image054 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(61381), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Group {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(61342), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image055 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(61302), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image056 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(61273), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image057 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(61271), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image058 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(61239), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image059 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(61220), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image060 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(61209), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image061 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(61206), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image062 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(61191), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image063 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(57597), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Left {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(57576), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image064 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(57509), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Line {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(57481), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image065 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(57486), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image066 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(57464), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image067 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(57459), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image068 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(57453), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image069 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(57749), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image070 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(57732), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image071 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(57713), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image072 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(57609), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image073 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(57607), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image074 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(58100), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image075 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(58090), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image076 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(58085), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image077 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(58071), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image078 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(58242), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Open {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(58218), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image079 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(58223), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image080 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(58200), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image081 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(58164), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Paste {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(58144), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image082 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(58150), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image083 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(58623), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image084 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(58552), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image085 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(58544), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image086 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(58537), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image087 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(58513), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image088 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(58509), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image089 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(58494), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image090 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(58866), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image091 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(58862), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image092 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(52307), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image093 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(52733), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Rectangle {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(52601), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image094 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(52595), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image095 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(52522), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image096 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(49213), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image097 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(49182), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image098 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(49157), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image099 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(49620), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image100 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(49577), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image101 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(49494), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image102 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(49806), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image103 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(49777), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image104 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(49730), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Select {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(50236), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image105 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(50227), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image106 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(50198), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image107 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(50684), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image108 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(50561), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image109 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(50552), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image110 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(51004), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image111 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(50984), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image112 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(55546), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image113 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(55512), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image114 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(55498), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image115 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(56305), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Text {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(56275), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image116 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(56269), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image117 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(56252), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image118 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(56732), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Top {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(56688), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image119 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(56692), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image120 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(57226), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image121 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(57208), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image122 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(57205), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image123 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(57198), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image124 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(57155), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image125 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(57145), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image126 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(53477), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image127 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(53439), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image128 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(53431), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image129 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(53390), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image130 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(53342), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image131 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(53296), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image132 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(53279), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image133 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(53256), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image134 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(54031), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image135 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(54508), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image136 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(54498), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image137 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(54494), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image138 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(54385), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Image139 {
            get {
                object obj = ResourceManager.GetObject(dgk.aair(54390), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
