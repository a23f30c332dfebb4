/*
 * Converts an imported touch-key element into a Button, choosing the conversion by the element's
 * type value. SetAdditionalProperties sends wake-and-sleep window keys and bit buttons through the
 * shared appearance setup and hands every other type to the base converter. The appearance setup
 * applies, in order, style, numbered pictures, per-language images, font, and image margin and
 * stretch. The picture and language loops read numbered child nodes from index 0 and stop at the
 * first missing one, so only a run of indices with no gap is imported.
 */
using System;
using System.Windows;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.ButtonConverters
{
    [ElementConverter("ADPGrTouchKey")]
    public partial class ADPButtonConverter : ButtonConverter
    {
        /// <summary>
        /// Holds the type value read by the most recent SetAdditionalProperties call; it stays
        /// empty until then.
        /// </summary>
        private string _type = String.Empty;

        protected override void SetAdditionalProperties(UIElement control)
        {
            // The type read here decides the branch; a type matching neither constant keeps the
            // base converter's behaviour.
            _type = GetValue(PROPERTY_TYPE);
            switch (_type)
            {
                case Window.ShowWindow.WakeAndSleepWindowDisplay:

                    SetButtonAppearanceProperties(control);
                    // Beyond the appearance step, this branch only logs a warning that the
                    // multi-button action was not converted.
                    ExportWakeAndSlideWindowSymbols(control);
                    break;
                case DataTypeConstraint.BitButton:

                    SetBitButtonProperties(control);
                    break;
                default:
                    base.SetAdditionalProperties(control);
                    break;
            }
        }

        private void ExportWakeAndSlideWindowSymbols(UIElement control)
        {
            ConverterManager.ImportLogger.LogWarning(TextsIde.MultiButtonActionNotConverted);
        }

        private void SetBitButtonProperties(UIElement control)
        {
            SetButtonAppearanceProperties(control);
            // Disabled only after the appearance is set, so the bit button keeps its pictures and
            // texts but does not respond to input.
            control.IsEnabled = false;
        }

        private void SetButtonAppearanceProperties(UIElement control)
        {
            // Each Button cast throws InvalidCastException if the converted control is not a
            // Button; SetFont alone accepts any UIElement.
            SetButtonStyle((Button)control);
            SetPictureProperties((Button)control);
            SetMultiLanguageSymbolProperties((Button)control);
            SetFont(control);
            SetLockAspectRatio((Button)control);
        }

        ///<summary>
        /// Display image
        ///</summary>
        ///<param name="control"> UIElement </param>
        private void SetMultiLanguageSymbolProperties(Button control)
        {
            // The counter is both the numbered key suffix and the start and end of each one-index
            // interval.
            int languageCounter = 0;
            
            while (true)
            {
                var xmlKey = String.Format(MacroDefinitionConstants.LanguageImageFieldNameFormat, PROPERTY_IMAGE_ID, languageCounter);
                // The loop ends at the first index with no child node. For example, if nodes 0 and
                // 1 exist and 2 does not, intervals [0,0] and [1,1] are added; if only 0 and 2
                // exist, index 2 is never read.
                if (GetChildValueNode(xmlKey) == null)
                {
                    break;
                }
                var imageFileName = GetDefaultStringFromMultiLanguage(xmlKey);
                
                if (languageCounter == 0)
                {
                    // A new mapper is created only when index 0 exists; with no entries, the
                    // control's mapper is left unchanged.
                    control.TextIntervalMapper = new StringIntervalMapper();
                }
                
                control.TextIntervalMapper.AddInterval(languageCounter, languageCounter, imageFileName);

                AddMultiLanguageImageResources(xmlKey, imageFileName, languageCounter);
                
                languageCounter += 1;
            }           

            // The text-map binding is applied even when no language image was found.
            SetDataItemBinding(PROPERTY_SYMBOLTEXT_MAP, DefaultTextId, control);
        }

        private void AddMultiLanguageImageResources(string xmlKey, string imageFileName, int imageId)
        {
            // The resource item is identified by the control's designer name, its variable name
            // and the image id formatted from the language index.
            string elementName = ElementHelper.GetDesignerName(ConvertedControl);
            string variableName = ElementHelper.GetVariableName(ConvertedControl);
            IDesignerResourceItem designerResource = MultiLanguageServiceCF.AddResourceItem(
                                                                        elementName,
                                                                        variableName,
                                                                        String.Format(MessageTexts.MultiLanguageImageIdFormat, imageId),
                                                                        imageFileName);            

            string imageName = String.Empty;
            foreach (string languageName in ConverterManager.ConverterRepository.MultiLanguageTextLibrary.Keys)
            {
                // When a language has no entry for this key, TryGetValue sets imageName to null,
                // and that null is stored for the language.
                ConverterManager.ConverterRepository.MultiLanguageTextLibrary[languageName].TryGetValue(GetValue(xmlKey), out imageName);

                designerResource.SetValue(languageName, imageName);
            }
            // Activated only after every language's value has been set.
            designerResource.IsActive = true;
        }
        
        ///<summary>
        /// Multi key pad image
        ///</summary>
        ///<param name="control"> UIElement </param>
        private void SetPictureProperties(Button control)
        {
            int pictureCounter = 0;
            
            while (true)
            {
                var xmlkey = String.Format(MacroDefinitionConstants.ZoneFieldNameFormat, PROPERTY_PICTURE, pictureCounter);
                if (GetChildValueNode(xmlkey) == null)
                {
                    break;
                }
                // MultiPicture is switched on only when at least one numbered picture exists.
                if (pictureCounter == 0)
                {
                    control.MultiPicture = true;
                }
                
                // The raw picture value is turned into a symbol name before it is added.
                var imageFileName = GetSymbolFromFileName(GetValue(xmlkey));
                
                AddMultiImagePicture(control, imageFileName, pictureCounter);
                
                pictureCounter += 1;
            }

            SetDataItemBinding(PROPERTY_IMAGESYMBOL, control);
        }

        /// <summary>
        /// Adds a symbol that covers only its own index, with transparency read from the matching
        /// numbered field, then refreshes the control so it shows the added symbol.
        /// </summary>
        private void AddMultiImagePicture(Button control, String imageFileName, int pictureCounter)
        {
            ((IMultiSymbol)control).AddSymbol(new SymbolInterval()
            {
                Value = new MultiSymbolItem()
                {
                    SymbolName = imageFileName, Transparent = GetValueAsBool(string.Format(MacroDefinitionConstants.TransparencyColorFieldNameFormat, pictureCounter))
                },
                Start = pictureCounter, End = pictureCounter
            });            
            control.Refresh();
        }

        ///<summary>
        /// Set Lock Aspect Ratio
        ///</summary>
        ///<param name="control">UIElement</param>
        private void SetLockAspectRatio(Button control)
        {
            // The lock-aspect setting is read from the drafting-mode tag.
            control.LockAspectRatio = GetValueAsBool(Constants.XMLTag_DraftingMode);

            // The four picture-rectangle fields become the image margin in left, top, right,
            // bottom order, the order the Thickness constructor takes.
            var imageLeftPadding = GetValueAsInt(String.Format(MacroDefinitionConstants.PictureRectangleFormat, MacroDefinitionConstants.LeftFieldName));
            var imageTopPadding = GetValueAsInt(String.Format(MacroDefinitionConstants.PictureRectangleFormat, MacroDefinitionConstants.TopFieldName));
            var imageRightPadding = GetValueAsInt(String.Format(MacroDefinitionConstants.PictureRectangleFormat, MacroDefinitionConstants.RightFieldName));
            var imageBottomPadding = GetValueAsInt(String.Format(MacroDefinitionConstants.PictureRectangleFormat, MacroDefinitionConstants.BottomFieldName));

            control.ImageMargin = new Thickness(imageLeftPadding, imageTopPadding, imageRightPadding, imageBottomPadding);
            control.ImageStretch = GetValueAsBool(PROPERTY_STRETCHPICTURE);
        }
    }
}
