using System;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    /// <summary>
    /// Tag and attribute names read from the older tool's project files, plus a few numeric and
    /// format values used while converting. Several names share the same string, so a lookup by
    /// value alone cannot tell which constant was meant.
    /// </summary>
    public class ConverterTagConstants
    {
        // common for all objects
        public const string GeneralName = "Name";
        /// <summary>
        /// Value is the block number of the element, which links it to the blocks listed under
        /// BlockContainer.
        /// </summary>
        public const string GeneralBlockNo = "BlockNo";
        public const string GeneralX = "x";
        public const string GeneralY = "y";
        public const string GeneralXSize = "xSize";
        public const string GeneralYSize = "ySize";
        /// <summary>
        /// Numeric value, not a tag name, so it must not be used as a lookup key.
        /// </summary>
        public const int SizeCorrection = 10;
        /// <summary>
        /// Numeric value, not a tag name, like SizeCorrection.
        /// </summary>
        public const int DefaultAuxiliaryTextWidth = 5;
        public const string GeneralFgColor = "FgColor";
        public const string GeneralBgColor = "BgColor";

        public const string GeneralBgEndColor = "BgEndColor";
        public const string GeneralBGGradientMode = "BGGradientMode";

        public const string GeneralFilled = "Filled";
        public const string GeneralFrame = "Frame";
        public const string GeneralFont = "Font";
        public const string GeneralManuverable = "Man";
        public const string GeneralMinValue = "MinValue";
        public const string GeneralMaxValue = "MaxValue";
        public const string GeneralIO = "IO";
        public const string GeneralIOName = "IO_Name";
        public const string GeneralScaleDiv = "ScaleDiv";
        public const string GeneralScaleTic = "ScaleTic";
        public const string GeneralInnerColor = "InnerColor";
        public const string GeneralInnerEndColor = "InnerEndColor";
        public const string GeneralInnerGradientMode = "InnerGradientMode";
        public const string GeneralScaleColor = "ScaleColor";
        public const string GeneralLineWidth = "LineWidth";
        public const string GeneralClassicStyle = "Classic";
        public const string GeneralType = "Type";
        public const string GeneralBlockJump = "BlockJump";
        public const string GeneralMain = "Main";
        public const string GeneralReturn = "Return";
        public const string GeneralLoadRecipe = "RecRead";
        public const string GeneralSaveRecipe = "RecWrite";
        public const string GeneralDeleteRecipe = "RecDelete";
        public const string GeneralNo = "No";
        public const string GeneralTextW = "TextW";
        public const string GeneralUniCode = "UniCode";
        public const string GeneralText = "Text";
        public const string GeneralSecurityLevel = "SecurityLevel";
        public const string GeneralIOEventType = "IOEventType";
        /// <summary>
        /// Border style values are compared as text, so "FALSE" and "TRUE" here are style names,
        /// not booleans. "TRUE" means a raised frame, not just "has a border".
        /// </summary>
        public const string GeneralBorderStyleNone = "FALSE";
        public const string GeneralBorderStyleRaisedFrame = "TRUE";
        /// <summary>
        /// "Inset" and "Win_Inset" differ only by prefix, as do "Win_Raised" and the raised styles,
        /// so compare the whole value.
        /// </summary>
        public const string GeneralBorderStyleSunkenFrame = "Inset";
        public const string GeneralBorderStyleRaised = "Win_Raised";
        public const string GeneralBorderStyleSunken = "Win_Inset";
        public const string GeneralBorderStyleFlat = "Flat";
        //// contains relevant system signals
        public const string SystemSignals = "SetupSystemSignals";
        //// the current display related to the signals
        public const string CurrentDisplay = "IODisplay";
        public const string NewDisplay = "IONewDisplay";
        //// contains all blocks (a block is an element of a blocked display)
        public const string BlockContainer = "BlockContainer";
        //// the block itself with all it's elements, like leds, keys, keyboxes and graphic
        public const string GraphicBlock = "GraphicBlock";
        public const string PreloadBlock = "PreloadBlock";
        public const string PreloadBlockNo = "PreloadBlockNo";
        /// <summary>
        /// Same text as CurrentDisplay.
        /// </summary>
        public const string BlockDisplaySignal = "IODisplay";

        //// contains all leds of all blocks
        public const string Led = "LED";
        //// contains all leds with their static positions on a block
        public const string LedContainer = "LEDContainer";
        //// contains all keys of all blocks
        public const string KeyContainer = "KeyContainer";
        //// contains all keys of all blocks
        public const string Key = "Key";
        //// contains all keyfields of all blocks, a field can be referenced by more then one keys
        public const string KeyField = "KeyField";
        //// a button on a keybox
        public const string KeyBox = "GrKeyBox";
        public const string ShowEmpty = "ShowEmpty";
        public const string Size = "Size";
        /// <summary>
        /// Prefix. The full tag name is this text with something appended.
        /// </summary>
        public const string Upper = "Upper_";
        /// <summary>
        /// Prefix, like Upper.
        /// </summary>
        public const string Lower = "Lower_";
        public const string TextStrip = "TextStrip";
        public const string TextStripTemplateName = "templateButton";
        public const string TextVerticalAlignment = "VertAdjust";
        public const string TextColor = "ColorText";
        public const string TextBackgroundColor = "ColorBg";

        //// contains all buttons of all blocks
        public const string Button = "GrTouchKey";
        public const string ButtonType = "ButtonType";
        public const string ButtonStyleInvisible = "Invisible";
        public const string ButtonStyleRectangular = "Rectangular";
        public const string ButtonStyleCircular = "Circular";
        public const string ButtonStyleWinRectangular = "WinRectangular";
        public const string ButtonSymbolPosition = "SymbolPosition";
        public const string ButtonTextPosition = "TextPosition";
        public const string ButtonLoginAction = "Login";
        public const string ButtonLogoutAction = "Logout";
        public const string ButtonLogSetAction = "LogSet";
        public const string ButtonAlarmListAction = "AlarmList";
        public const string ButtonIOAction = "I/O";
        public const string ButtonIOEvent = "IOEvent";
        public const string ButtonIOEventValue = "EventValue";
        public const string ButtonIOToggleEvent = "Toggle";
        public const string ButtonIOSetAnalogEvent = "SetAnalog";
        public const string ButtonIOSetEvent = "Set";
        public const string ButtonIOResetEvent = "Reset";
        public const string ButtonIOIncAnalogEvent = "IncAnalog";
        public const string ButtonIODecAnalogEvent = "DecAnalog";
        public const string ButtonIOMomentaryEvent = "Momentary";
        public const string ButtonIOInputAnalogEvent = "InpAnalog";
        public const string ButtonMacro = "Macro";
        public const string ButtonMacroValue = "Value";
        /// <summary>
        /// Same text as GeneralIO.
        /// </summary>
        public const string ButtonIO = "IO";

        public const string ControllerIONamingContainer = "IONamingContainer";
        public const string ControllerDriverIndex = "DriverIndex";
        public const string ControllerIONaming = "IONaming";
        public const string ControllerIONamingAddress = "IONamingAddress";
        public const string ControllerIONamingName = "IONamingName";
        public const string ControllerDatatype = "Datatype";
        public const string ControllerIONamingComment = "IONamingComment";
        /// <summary>
        /// Same text as FontIndex, so meaning depends on the enclosing element.
        /// </summary>
        public const string ControllerIONamingIndex = "Index";

        //// group of objects
        public const string Group = "GrGroup";

        //// objects included in group
        public const string GroupObject = "GrGroupObject";

        //// analog numeric
        public const string AnalogNumeric = "GrAnaNumeric";
        //// number of positions
        public const string AnalogNumericPositions = "Positions";
        //// number of decimal places
        public const string AnalogNumericDecimals = "Decimals";
        public const string AnalogNumericZeroFill = "ZeroFill";

        //// ascii control
        public const string AsciiControl = "GrAscii";

        //// offset
        public const string DynamicOffset = "OFFSET";
        //// gain
        public const string DynamicGain = "GAIN";
        //// offset
        public const string StaticOffset = "Offset";
        //// gain
        public const string StaticGain = "Gain";

        // Suffix types
        public const string SuffixTypeFloatWithoutExp = "RD";
        public const string SuffixTypeBcdFloat = "RB";
        public const string SuffixTypeSingleBcd = "SB";
        public const string SuffixTypeLargeBcd = "LB";
        public const string SuffixTypeHex16 = "SH";
        public const string SuffixTypeHex32 = "LH";
        public const string SuffixTypeFloatWithExp = "RF";
        public const string SuffixTypeSeconds16 = "SM";
        public const string SuffixTypeSeconds32 = "LM";
        public const string SuffixTypeUnsigned16 = "+";
        public const string SuffixTypeUnsigned32 = "L+";
        /// <summary>
        /// Shortest "L" suffix; check it after the other "L" suffixes.
        /// </summary>
        public const string SuffixTypeSigned32 = "L";
        public const string SuffixTypeString = "ST";
        public const string SuffixTypeBit = "BI";
        public const string SuffixTypeArray = "AR";


        //// digital clock
        public const string DigitalClock = "GrClockDigital";
        //// contains the day of week
        public const string DigitalClockWeekday = "Weekday";
        //// contains the time
        public const string DigitalClockTime = "Time";
        //// contains the date
        public const string DigitalClockDate = "Date";
        //// if true then AM is displayed
        public const string DigitalClockAMPM = "AMPM";

        //// trend
        public const string Trend = "GrTrend";
        //// named: 'Zeitbereich' in [german]
        public const string TrendXTimeRange = "XTimeRange";
        //// named: 'Geschwindigkeit' in [german]
        public const string TrendXSampleInt = "XSampleInt";
        //// named 'Zeitteilung' in [german]
        public const string TrendTimeScaleDiv = "TimeScaleDiv";
        //// contains the grid value
        public const string TrendGrid = "Grid";
        //// contains the prefix for the plot color
        public const string TrendPlotColor = "PlotColor_{0}";
        //// contains the color of the grid
        public const string TrendGridColor = "GridColor";
        //// tag name to set min value via IO
        public const string TrendYMinValueIO = "YMinValueIO";
        //// tag name to set max value via IO
        public const string TrendYMaxValueIO = "YMaxValueIO";

        //// line output element
        public const string Line = "GrLine";

        //// ellipse output element
        public const string Ellipse = "GrEllipse";

        //// rectangle output object
        public const string Rectangle = "GrRectangle";

        //// digital symbol
        public const string DigitalSymbol = "GrDigSymbol";

        //// static symbol
        public const string StaticSymbol = "GrStaticSymbol";

        //// multi symbol
        public const string MultiSymbol = "GrMultiSymbol";

        //// symbol or a static symbol
        public const string StaticSymbolSymbol = "Symbol";

        //// the symbol displayed in an 'on' state
        public const string DigitalymbolSymbolOn = "SymbolOn";

        //// the symbol displayed in an 'off' state
        public const string DigitalymbolSymbolOff = "SymbolOff";

        //// identifier which symbol is to be displayed
        public const string MultiSymbolSymbol = "Symbol_";

        //// name of the color which defines which color created from the alpha bitmap is to be transparent
        public const string SymbolTransparent = "Transparent";

        //// analog circular meter
        public const string CircularMeter = "GrAnaSMeter";

        //// angle
        public const string CircularMeterAngle = "Angle";

        //// color of needle
        public const string CircularMeterNeedleColor = "NeedleColor";

        //// value of range limit bar/arc
        public const string CircularMeterRangeValue = "BarValue";

        //// color of range limit bar/arc
        public const string CircularMeterRangeColor = "BarColor";

        //// display of range limit bar/arc
        public const string CircularMeterShowBar = "ShowBar";

        //// vu meter
        public const string VUMeter = "GrAnaVU";

        //// linear meter
        public const string LinearMeter = "GrAnaBar";

        //// needle orientation
        public const string LinearMeterDirection = "Direction";

        //// direction up
        public const string LinearMeterDirectionUp = "Up";

        //// direction down
        public const string LinearMeterDirectionDown = "Down";

        //// scaling
        public const string LinearMeterScale = "Scale";

        public const string LinearMeterBox = "Box";
        //// slider
        public const string Slider = "GrAnaSlide";

        //// buttoncolor of slider
        public const string SliderButtonColor = "ButtonColor";

        // contains the UI fill colors of the controls
        public const string MeterFillColor = "FillColor";
        public const string MeterFillEndColor = "FillEndColor";
        public const string MeterFillGradientMode = "FillGradientMode";

        // the control image style
        public const string ControlStyle = "Vintage";

        // alarm stuff
        public const string SetupAlarm = "SetupAlarm";
        public const string Alarm = "Alarm";
        public const string AlarmContainer = "AlarmContainer";
        public const string AlarmHistory = "History";
        public const string AlarmGroupName = "GroupName";
        /// <summary>
        /// Same text as GeneralText; meaning depends on the enclosing element.
        /// </summary>
        public const string AlarmText = "Text";
        public const string AlarmConditionValue = "ConditionValue";
        public const string AlarmCondition = "Condition";
        public const string AlarmOnFalling = "AlarmOnFalling";
        public const string AlarmIOActive = "IOActive";
        public const string AlarmIOUnAck = "IOUnAck";
        public const string AlarmListClearReset = "ListClearReset";
        public const string AlarmIORemoteAck = "IORemoteAck";
        public const string AlarmAcknowledge = "Acknowledge";
        public const string AlarmTxStaticString = "TxStaticString";
        public const string AlarmRepeat = "Repeat";

        //// anlog text value out
        public const string AlarmDynamicAnalogText = "TxAnaNumeric";

        //// digital text value out
        public const string AlarmDynamicDigitalText = "TxDigText";

        //// ascii text value out
        public const string AlarmDynamicAsciText = "TxText";

        //// ascii text length
        public const string AlarmDynamicAsciTextLength = "Positions";
        public const string AlarmIOListClear = "IOListClear";
        public const string AlarmIOEnableAlarms = "IOEnableAlarms";
        public const string AlarmStoreFirst = "StoreFirst";
        public const string AlarmSymbol = "Symbol";
        public const string AlarmBacklight = "Backlight";
        /// <summary>
        /// _Timer entry for backlight IO tag
        /// </summary>
        public const string AlarmBacklightTimer = "Timer";
        public const string AlarmBacklightOn = "On";

        public const string AlarmGroup = "AlarmGroup";
        public const string AlarmGroupIOGrpAck = "IOGrpAck";
        public const string AlarmGroupActiveBgColor = "ActiveBgColor";
        public const string AlarmGroupActiveFgColor = "ActiveFgColor";
        public const string AlarmGroupAckBgColor = "AckBgColor";
        public const string AlarmGroupAckFgColor = "AckFgColor";
        public const string AlarmGroupInactiveBgColor = "InactiveBgColor";
        public const string AlarmGroupInactiveFgColor = "InactiveFgColor";
        public const string AlarmGroupNormalBgColor = "NormalBgColor";
        public const string AlarmGroupNormalFgColor = "NormalFgColor";

        public const string AckIOReset = "AckIOReset";
        public const string IOAck = "IOAck";

        /// <summary>
        /// alarm banner (replacement for the ticker tag)
        /// </summary>
        public const string AlarmBanner = "GrAlarmBanner";

        /// <summary>
        /// alarm group for the alarm banner
        /// </summary>
        public const string AlarmBannerAlarmGroup = "GroupName";

        /// <summary>
        /// vertical and horizontal movement of the alarm banner
        /// </summary>
        public const string AlarmBannerSortDesc = "SortDescending";

        /// <summary>
        /// weather show only active alarms (else also acknowledged and normalized)
        /// </summary>
        public const string AlarmBannerShowActiveOnly = "ShowActiveOnly";

        /// <summary>
        /// weather show the date in the display
        /// </summary>
        public const string AlarmBannerShowDate = "ShowDate";

        /// <summary>
        /// weather show the time in the display
        /// </summary>
        public const string AlarmBannerShowTime = "ShowTime";

        /// <summary>
        /// font of the banner
        /// </summary>
        public const string AlarmBannerFont = "Font";

        /// <summary>
        /// weather the alarm ack button is enabled
        /// </summary>
        public const string AlarmBannerAcknowledgeEnabled = "Ack";

        //// language stuff
        public const string FontMap = "FontMap";
        public const string FontMapTable = "FontMapTable";
        public const string FontMapFont = "MapFont";
        public const string FontIndex = "Index";
        public const string FontFaceName = "FaceName";
        public const string FontHeight = "Height";
        public const string FontItalic = "Italic";
        public const string FontBold = "Bold";
        public const string FontUnderline = "Underline";
        /// <summary>
        /// Format string. For example, index 1 gives "TrueType_1".
        /// </summary>
        public const string FontTrueType = "TrueType_{0}";

        /// the background bitmap
        public const string FixedBitmap = "Fixed Bitmap";
        public const string FixedBitmapWide = "Fixed Bitmap Wide";
        public const string FixedBitmapNarrow = "Fixed Bitmap Narrow";

        // project/application
        public const string Project = "Project";
        public const string ProjectTerminal = "Terminal";
        public const string ProjectOPCDriverProgID = "OPCDriverProgID";
        public const string ProjectOPCDriverProgID2 = "OPCDriverProgID2";

        public const string SetupIndexRegisters = "SetupIndex";
        public const string SetupMultiLanguage = "SetupMultiLanguage";

        public const string Password = "Password";
        public const string PasswordAutoLogin = "AutoLogin";
        /// <summary>
        /// Format string. Level 3 gives "Level3", and SecurityUserName gives "Level3User" for the
        /// same level.
        /// </summary>
        public const string SecurityGroupName = "Level{0}";
        public const string SecurityUserName = "Level{0}User";

        // ADP specific objects to convert
        public const string ADPControllerIONaming = "ADPIONaming";
        public const string ADPAnimatedGifSymbol = "ADPAnimatedGifSymbol";
        public const string ADPPopupScreen = "ADPPopupScreen";
        public const string ADPButton = "ADPGrTouchKey";

        // Maintain aspect ratio using proportional scaling
        public const string LockAspectRatio = "LockAspectRatio";

        // Image Stretch options
        public const string ImageStretch = "ImageStretch";

        // Image Margins
        public const string ImageMarginTop = "ImageMarginTop";
        public const string ImageMarginLeft = "ImageMarginLeft";
        public const string ImageMarginBottom = "ImageMarginBottom";
        public const string ImageMarginRight = "ImageMarginRight";


        // vector elements
        public const string ADPEllipse = "GrADPEllipse";
        public const string ADPRectangle = "GrADPRectangle";
        public const string BorderColor = "BorderColor";

        // multi text button    
        public const string ADPMultiButtonType = "Multi";
        public const string ADPMultiIndicatorType = "MultiIndicator";
        /// <summary>
        /// <code>Text_</code>
        /// Identifier for MultiButton Texts
        /// ADP Format: <code>Text_<i> language index </i></code>
        /// </summary>
        public const string MultiButtonTextIdentifier = "Text_";

        public const string IO_Read = "IO_Read";
        public const string IO_ReadName = "IO_Read_Name";
        public const string FuncContainer = "FuncContainer";
        public const string AnalogProperty = "AnalogProperty";
        public const string DigitalProperty = "DigitalProperty";
        public const string PropertyName = "PropertyName";
        public const string GeneralLength = "Length";
        public const string ValuePosition = "Col";
        public const string OnValue = "OnValue";
        public const string OffValue = "OffValue";
        public const string IsReadOnly = "IsReadOnly";

        // ADP specific properties to pick up 
        public const string BackgroundProperty = "BGCOL";
        /// <summary>
        /// These upper case names are matched against property names and are distinct from the
        /// mixed-case General tags with similar meaning.
        /// </summary>
        public const string BlinkProperty = "BLINK";
        public const string BlockProperty = "BLOCK";
        public const string BorderTypeProperty = "TYPE";
        public const string BrushColorProperty = "TEXTCOL";
        public const string DecimalsProperty = "DECIMALS";
        public const string EnableOperatorInputProperty = "MAN";
        public const string FillProperty = "FILL";
        public const string ForegroundProperty = "FGCOL";
        /// <summary>
        /// Same text as DynamicGain.
        /// </summary>
        public const string GainProperty = "GAIN";
        public const string GainProperty1 = "GAIN1";
        public const string GainProperty2 = "GAIN2";
        public const string GainProperty3 = "GAIN3";
        public const string GainProperty4 = "GAIN4";
        public const string GainProperty5 = "GAIN5";
        public const string GainProperty6 = "GAIN6";
        public const string MaxValueProperty = "MAXVAL";
        public const string MinValueProperty = "MINVAL";
        public const string NumberOfCharactersProperty = "POSITIONS";
        /// <summary>
        /// Same text as DynamicOffset.
        /// </summary>
        public const string OffsetProperty = "OFFSET";
        public const string OffsetProperty1 = "OFFSET1";
        public const string OffsetProperty2 = "OFFSET2";
        public const string OffsetProperty3 = "OFFSET3";
        public const string OffsetProperty4 = "OFFSET4";
        public const string OffsetProperty5 = "OFFSET5";
        public const string OffsetProperty6 = "OFFSET6";
        public const string ShowProperty = "SHOW";
        public const string TextProperty = "TEXT";
        public const string ThicknessProperty = "THICK";

        // Macros
        public const string MacrosContainer = "MacrosContainer";
        public const string MacroEventContainer = "MacroEventContainer";
        public const string MacroKey = "MacroKey";
        public const string MacroEventValue = "EventValue";
        public const string MacroCommandElementName = "Command";
        public const string AnalogFill = "GrAnaFill";
        public const string DigitalFill = "GrDigFill";
        public const string OnColor = "OnColor";
        public const string OffColor = "OffColor";


        public const string Pattern = "Pattern";
        public const string SolidPattern = "Solid";
        public const string DashedPattern = "Dashed";

        public const string StaticText = "GrStaticText";

        public const string DigitalText = "GrDigText";
        public const string DigitalTextOff = "TextOff";
        public const string DigitalTextOn = "TextOn";

        public const string MultipleChoice = "GrMultipleChoice";
        /// <summary>
        /// Format string. Index 0 gives "Texts[0]".
        /// </summary>
        public const string TextsProperty = "Texts[{0}]";

        public const string TextLanguageLibraryText = "Textlanguagelibrarytext";
        public const string TextLibrary = "Textlibrary";
        public const string TextLibraryText = "Textlibrarytext";
        public const string TextLibraryDescr = "Descr";
        public const string TextLibraryLang = "Lang";

        public const string LibText = "GrLibText";

        public const string TextLibraryTable = "Textlibrarytable";

        public const string Jump = "GrJump";

        public const string RecipeSignal = "SetupRecipeSignals";

        /// <summary>
        /// Format string. For example, 2 gives "#2".
        /// </summary>
        public const string DynamicValuePlaceholderInternal = "#{0}";
    }
}
