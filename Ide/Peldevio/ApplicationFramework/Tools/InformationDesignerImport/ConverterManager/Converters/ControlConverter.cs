/*
 * Converts one imported designer control description into a screen element. DoConvert asks a
 * derived class for the element through CreateControl; if one is made, it adds it to the screen
 * and then runs the base conversion. The other members serve derived converters while they build
 * the element: they read tagged values for position, font, text, alignment and symbol, and map
 * imported font sizes to new ones. Log messages get the control's translated position prefixed to
 * them. The font helpers set OldESeriesFont and BoldCompensationForOldESeriesFont as a side
 * effect, and nothing here clears them once set.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConversionLogger;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers;
using Peldevio.ApplicationFramework.Tools.Serialization;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    //======================================================================
    //
    // 제어 객체변환기의 기본 클래스
    //
    //======================================================================
    public abstract partial class ControlConverter : ConverterBase
    {
        /// <summary>
        /// True when the disable flag is set or when no locks property exists at all, so an element
        /// without locks counts as disabled for operator input.
        /// </summary>
        protected bool DisabledForOperatorInput => GetValueAsBool(DisabledForOperatorInputKey)
            || PropertyExists(LocksKey).Equals(false);

        /// <summary>
        /// Builds a new PointD on each read by converting the stored X and Y tag values to doubles,
        /// so changing the returned point does not change the stored values.
        /// </summary>
        protected PointD OriginalPosition
        {
            get
            {
                var position = new PointD();
                position.X = System.Convert.ToDouble(GetValue(PositionKeyX));
                position.Y = System.Convert.ToDouble(GetValue(PositionKeyY));
                return position;
            }
        }

        /// <summary>
        /// Runs in this order so the element is on the screen before base conversion uses it.
        /// </summary>
        protected override void DoConvert()
        {
            // 파생 클래스에서 변환된 요소를 생성한다.
            ConvertedControl = CreateControl();
            // 추상 클래스에서 가상 요소를 상속하면 개체를 생성하지 않아도 된다.
            if (ConvertedControl == null)
            {
                // Skipping here also skips adding to the screen and the base conversion, so a
                // converter that creates nothing adds nothing.
                return;
            }

            // 형식 생성 작업이 완료되면 전이 클래스의 기본 변환 동작을 호출.
            AddToScreen();
            base.DoConvert();
        }

        // 제어는 여기서 변환된다.
        protected virtual System.Windows.UIElement CreateControl()
        {
            // The default makes no element, which makes DoConvert stop early; derived converters
            // override it to build a real control.
            return null;
        }

        //====================================================================
        // 화면에 물건 추가
        //====================================================================
        private void AddToScreen()
        {
            ConverterApiService.AddControlToScreen(ConvertedControl);
        }

        /// <summary>
        /// Reads the tag value and lowercases it, then resolves it to a symbol name; an empty value
        /// gives an empty string and skips any lookup or dialog.
        /// </summary>
        protected string GetSymbolFromIdentifier(string identifier)
        {
            var symbolFileName = GetValue(identifier).ToLower();
            return string.IsNullOrEmpty(symbolFileName) ? string.Empty : GetSymbolFromFileName(symbolFileName);
        }

        /// <summary>
        /// Tries the registered symbols first. If none matches and the target and file dialog
        /// services are both available, it asks the user for a file starting in the current
        /// target's symbols folder. The chosen file goes through the same lookup, so the result is
        /// a registered symbol name or an empty string.
        /// </summary>
        protected string GetSymbolFromFileName(string symbolFileName)
        {
            const bool showFileOpenDialog = false;
            var dialogTitle = string.Empty;

            var filePath = FindSymbolFilePath(symbolFileName);
            if (string.IsNullOrEmpty(filePath) == false)
            {
                return filePath;
            }

            var targetService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<Core.Api.ProjectTarget.ITargetService>();
            if (targetService == null)
            {
                return string.Empty;
            }

            var fileDialog = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IOpenFileDialogService>();
            if (fileDialog == null)
            {
                return string.Empty;
            }

            var symbolsPath = targetService.CurrentTargetInfo.SymbolsPath;
            dialogTitle = string.Format(TextsIde.CouldNotFindTheFileForSymbolPleaseSelectTheRightFile, symbolFileName);
            // The dialog title names the missing file; the returned file name is matched again, so
            // a file the user picks only counts if it matches a registered symbol.
            return FindSymbolFilePath(fileDialog.ShowDialog(symbolsPath, showFileOpenDialog, dialogTitle));
        }

        protected virtual void SetClickThroughProperties(UIElement control)
        {
            ControlHelper.SetClickThroughProperties(control);
        }

        /// <summary>
        /// Adds a handler that runs for each log message and places the control's position in front
        /// of it, separated by the log delimiter.
        /// </summary>
        protected override ConverterManagerDecorator ConstructManagerDecorator(ConverterManagerDecorator decorator)
        {
            base.ConstructManagerDecorator(decorator);

            decorator.LoggerDecorator.AddMessageEnrichHandler(message =>
            {
                // Note : 화면을 그린 후에 그림 영역이 실제 그린 사이즈가 잡히기 때문에 지연로딩으로 처리함.
                var mousePosition = ScreenScalingAndPositioningHelper.GetScaleFactor(InformationDesignerImportService, InformationDesignerImportSettingsService.Value);
                var objectPosition = ScreenScalingAndPositioningHelper.GetOffset(InformationDesignerImportService, InformationDesignerImportSettingsService.Value);
                // The position comes from the layout adapter of ConvertedControl, translated with
                // the scale factor and offset.
                var position = ConverterApiService.CurrentDesignerHost.GetService<ILayoutManager>().GetLayoutObjectAdapter(ConvertedControl).GetTranslatedPosition(mousePosition.X, mousePosition.Y, objectPosition.X, objectPosition.Y);
                return string.Format(TextsIde.PositionInfoExtendFormat, position, ConversionLogMessageConstants.Delimiter, message);
            });
            return decorator;
        }

        /// <summary>
        /// Compares names without case and drops the file extension, so "Pump.PNG" matches a symbol
        /// named "pump". The returned value is the symbol's stored name, not a path, and an empty
        /// string means no service, no symbols, or no match.
        /// </summary>
        private string FindSymbolFilePath(string symbolFileName)
        {
            var symbolService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<ISymbolServiceIde>();
            if (symbolService == null || symbolService.GetSymbolList().Count == 0)
            {
                return string.Empty;
            }

            var symbol = symbolService.GetSymbolList().Where(s => ((ISymbolInfoCF) s).SymbolName.ToLower() == Path.GetFileNameWithoutExtension(symbolFileName)?.ToLower()).FirstOrDefault();
            if (symbol == null)
            {
                return string.Empty;
            }

            return ((ISymbolInfoCF)symbol).SymbolName;
        }

        /// <summary>
        /// Alignment is applied first on every control, even one that is not a text item; text and
        /// multi-language resources are only set on ITextItem controls.
        /// </summary>
        protected virtual void SetText(UIElement control, string identifier)
        {
            SetTextAlignment(control);

            var text = control as ITextItem;
            if (text == null)
            {
                return;
            }

            text.Text = GetDefaultStringFromMultiLanguage(identifier);
            SetupMultiLanguageResources(identifier, DescriptionTextKey, text);
        }

        /// <summary>
        /// Splits the font tag into an id part and a second part. A registered font, found through
        /// FindFont, becomes the default font of controls that have a font appearance. A FontHolder
        /// found by id in the font library is stored in the FontHolder property. The second part is
        /// split again into two integers and returned as the Size width and height. Fewer parts or
        /// non-numeric parts throw.
        /// </summary>
        protected Size SetFont(UIElement control)
        {
            var font = GetValue(FontKey).Split(FontDelimiter);
            var fontID = font[0];
            var fontInfo = FindFont(control);

            if (fontInfo != null)
            {
                var appearanceService = control.GetServiceSafe<IAppearanceAdapterService>();
                if (appearanceService != null && appearanceService.HasFontAppearance(control))
                {
                    appearanceService.GetAppearanceAdapter(control).DefaultFontInfo = fontInfo;
                }
            }

            FontHolder fontHolder;
            if (ConverterManager.ConverterRepository.FontLibrary.TryGetValue(fontID, out fontHolder) == true)
            {
                FontHolder = fontHolder;
            }

            var fontColorSize = font[1].Split(FontColorDelimiter);
            return new Size(int.Parse(fontColorSize[0]), int.Parse(fontColorSize[1]));
        }

        /// <summary>
        /// Setting OldESeriesFont is sticky: a later non-E font does not reset it to false.
        /// </summary>
        protected bool IsOldESeriesFont(string font)
        {
            // E1, E2, E3 폰트인 경우에 체크한다
            if (font.Equals(FontTypeE1) || font.Equals(FontTypeE2) || font.Equals(FontTypeE3))
            {
                OldESeriesFont = true;
                return true;
            }

            return false;
        }

        protected bool OldESeriesFont { get; set; } = false;
        protected int HeightCompensationForOldESeriesFont { get; set; }
        protected double WidthCompensationFactorForOldESeriesFont { get; set; }
        protected bool BoldCompensationForOldESeriesFont { get; set; }
        protected FontHolder FontHolder { get; set; } = null;

        /// <summary>
        /// Picks a size rule by font type: E fonts, Gothic, the two bitmap types, or any other
        /// type. Gothic always turns on bold compensation.
        /// </summary>
        private int FontSize(FontHolder fh)
        {
            var idFontSize = fh.FontSize;

            switch (fh.FontType)
            {
                case FontTypeE1:
                case FontTypeE2:
                case FontTypeE3:
                    idFontSize = ESeriesFontSize(fh);
                    break;
                case FontTypeGothic:
                    BoldCompensationForOldESeriesFont = true;
                    idFontSize = GothicFontSize(fh);
                    break;
                // 비트맵 폰트 Defaul, Large 은 축소하지 않고 변경함.
                case FontTypeDefault:
                case FontTypeLarge:
                    idFontSize = DefalutFontSize(fh);
                    break;
                default:
                    idFontSize = ModernFontSize(fh);
                    break;
            }
            return idFontSize;
        }

        /// <summary>
        /// Sizes 37, 40, 46 and 50 map to 37, while 41, 43, 47, 51, 58 and 68 map to 41. Any other
        /// size except 56 also becomes 41; for example, 44 gives 41.
        /// </summary>
        private int ESeriesFontSize(FontHolder fh)
        {
            int idSize = 0;
            int idFontSize = fh.FontSize;
            switch (idFontSize)
            {
                case 37: // id크기 설정 --> ix크기 그대로
                case 40:
                case 46:
                case 50:
                    idSize = 37;
                    break;
                case 41: // id크기 설정 --> ix크기 그대로
                case 43:
                case 47:
                case 51:
                case 58:
                case 68:
                    idSize = 41;
                    break;
                case 56: // Size 미지정
                    if (idSize == 60)
                    {
                        idSize = InformationDesignerImportService.ScaleFactorY > 4.5 ? 60 : 37;
                    }
                    else if (idSize == 43)
                    {
                        idSize = InformationDesignerImportService.ScaleFactorY > 4.5 ? 68 : 41;
                        BoldCompensationForOldESeriesFont = true;
                    }
                    else
                    {
                        idSize = idFontSize;
                        idSize = (int)FontHelper.IdToIxFontSize(fh, InformationDesignerImportService.ScaleFactorY);
                    }
                    break;
                default:
                    idSize = 41;
                    break;
            }
            return idSize;
        }

        /// <summary>
        /// Size 43 becomes 47 and other sizes except 60 go through FontHelper. For 60 with
        /// ScaleFactorY 3.0, the test 3.0 &gt; 4.5 fails, so the result is 50; above 4.5 it stays
        /// 60.
        /// </summary>
        private int GothicFontSize(FontHolder fh)
        {
            int idSize = 0;
            int idFontSize = fh.FontSize;

            switch (idFontSize)
            {
                case 43:
                    idSize = 47;
                    break;
                case 60:
                    idSize = InformationDesignerImportService.ScaleFactorY > 4.5 ? 60 : 50;
                    break;
                default:
                    idSize = (int)FontHelper.IdToIxFontSize(fh, InformationDesignerImportService.ScaleFactorY);
                    break;
            }
            return idSize;
        }

        /// <summary>
        /// Sizes 37 and 40 stay 37, and every other size except 56 also becomes 37.
        /// </summary>
        private int DefalutFontSize(FontHolder fh)
        {
            int idSize = 0;
            int idFontSize = fh.FontSize;
            switch (idFontSize)
            {
                case 37:
                case 40:
                    idSize = 37;
                    break;
                case 56:
                    if (idSize == 60)
                    {
                        idSize = InformationDesignerImportService.ScaleFactorY > 4.5 ? 60 : 46;
                    }
                    else
                    {
                        idSize = idFontSize;
                        idSize = (int)FontHelper.IdToIxFontSize(fh, InformationDesignerImportService.ScaleFactorY);
                    }
                    break;
                default:
                    idSize = 37;
                    break;
            }
            return idSize;
        }

        /// <summary>
        /// Sizes 37, 41, 46 and 68 keep their value and unlisted sizes become 46. For 60 and 61,
        /// the result depends on whether ScaleFactorY is above 4.5. With ScaleFactorY 2.0, 60
        /// becomes 97 and 61 becomes 111. Sizes 60, 61 and 68 also turn on bold compensation.
        /// </summary>
        private int ModernFontSize(FontHolder fh)
        {
            int idSize = 0;
            int idFontSize = fh.FontSize;

            switch (idFontSize)
            {
                case 37:
                    idSize = 37;
                    break;
                case 41:
                    idSize = 41;
                    break;
                case 46:
                    idSize = 46;
                    break;
                case 60:
                    idSize = InformationDesignerImportService.ScaleFactorY > 4.5 ? 60 : 97;
                    BoldCompensationForOldESeriesFont = true;
                    break;
                case 61:
                    idSize = InformationDesignerImportService.ScaleFactorY > 4.5 ? 71 : 111;
                    BoldCompensationForOldESeriesFont = true;
                    break;
                case 68:
                    idSize = 68;
                    BoldCompensationForOldESeriesFont = true;
                    break;
                case 56: // Size 미지정
                    if (idSize == 60)
                    {
                        idSize = InformationDesignerImportService.ScaleFactorY > 4.5 ? 97 : 60;
                    }
                    else if (idSize == 43)
                    {
                        idSize = InformationDesignerImportService.ScaleFactorY > 4.5 ? 89 : 52;
                        BoldCompensationForOldESeriesFont = true;
                    }
                    else if (idSize == 50)
                    {
                        idSize = InformationDesignerImportService.ScaleFactorY > 4.5 ? 50 : 89;
                    }
                    else if (idSize > 60)
                    {
                        idSize = InformationDesignerImportService.ScaleFactorY > 4.5 ? 97 : 60;
                    }
                    else
                    {
                        idSize = idFontSize;
                        BoldCompensationForOldESeriesFont = idSize > 60;
                    }
                    // Whatever the branches above chose, the returned size for 56 is the
                    // FontHelper conversion.
                    idSize = (int)FontHelper.IdToIxFontSize(fh, InformationDesignerImportService.ScaleFactorY);
                    break;
                default:
                    idSize = 46;
                    break;
            }
            return idSize;
        }

        /// <summary>
        /// Matches the tag against the enum names "Left", "Center" and "Right", with case. Any
        /// other value leaves the control unchanged. Only Left also centers the text vertically.
        /// </summary>
        protected virtual void SetTextAlignment(UIElement control)
        {
            var horizontalAlignment = control as ITextAlignmentItem;
            // Read first, so the tag is marked handled even on controls without text alignment.
            var alignment = GetValue(TextAlignMentKey);
            if (horizontalAlignment == null)
            {
                return;
            }

            if (HorizontalAlignment.Left.ToString().Equals(alignment))
            {
                horizontalAlignment.TextVerticalAlignment = VerticalAlignment.Center;
                horizontalAlignment.TextHorizontalAlignment = HorizontalAlignment.Left;
            }
            else if (HorizontalAlignment.Center.ToString().Equals(alignment))
            {
                horizontalAlignment.TextHorizontalAlignment = HorizontalAlignment.Center;
            }
            else if (HorizontalAlignment.Right.ToString().Equals(alignment))
            {
                horizontalAlignment.TextHorizontalAlignment = HorizontalAlignment.Right;
            }
        }

        /// <summary>
        /// Starts as the standard font color key; derived converters can point it at another tag.
        /// </summary>
        protected string m_FontColorTag = FontColorKey;
    }
}
