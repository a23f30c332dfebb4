/*
 * Shared import services of three kinds. A tag repository is searched, extended and copied. Data
 * binding uses connection strings built from a tag address, a name, an offset and a gain. WPF
 * appearance is set up through strokes, fills, brushes, colors and bevels. Name helpers turn raw
 * names into valid tag names and convert text to Unicode, and ConvertOemToUnicode sits beside them
 * as a settable flag.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;
using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    public interface IConversionHelperService
    {
        bool ConvertOemToUnicode { get; set; }
        /// <summary>
        /// The three SetDataItemBinding overloads add, in turn, a target property name and then a
        /// converter object to the same connection string and binding object.
        /// </summary>
        void SetDataItemBinding(string connectionString, object bindingObject, bool createTagCopyIfNeeded);
        void SetDataItemBinding(string connectionString, string propertyName, object bindingObject, bool createTagCopyIfNeeded);
        void SetDataItemBinding(string connectionString, string propertyName, object bindingObject, object converter, bool createTagCopyIfNeeded);
        string GetDataConnectionString(string tagAddress, string tagName, double offset=0.0D, double gain=1.0D);
        string GetTagName(string tagAddress);
        void AddOrUpdateTagInRepositoryWithExpressions(string tagName, string readExpression, string writeExpression);
        IImportDataItemLight AddTagNameToRepository(string tagName, IImportDataItemLight dataItem, bool includeControllerNumber = false);
        void AddTagToRepository(IImportDataItemLight newDataItem);
        string GetGlobalDataItemName(IImportDataItemLight dataItemLight, string verifiedDataItemName);
        string RemovePollGroupCharactersFromTagAdress(string tagAdress);
        /// <summary>
        /// Both lookups return a bool and hand back the matching item through the out parameter;
        /// one matches by name and controller number, the other by a new item together with a data
        /// type and a value.
        /// </summary>
        bool TagNameExistsInRepository(string tagName, int controllerNumber, out IImportDataItemLight existingDataItem);
        bool TagNameExistsInRepository(IImportDataItemLight newDataItem, string dataType, string value, out IImportDataItemLight existingDataItem);
        bool IsDigital(IImportDataItemLight dataItem);
        bool CheckDataType(BEDATATYPE dataType, string value);
        string CreateValidTagName(string tagName);
        string ConvertToUnicode(string str);
        /// <summary>
        /// One overload takes a packed int color and a width as text, the other an existing brush
        /// and a numeric width.
        /// </summary>
        void SetStrokeAppearance(UIElement control, int hexColorValue, string lineWidthValue);
        void SetStrokeAppearance(UIElement control, System.Windows.Media.Brush strokeBrush, double lineWidth);
        System.Windows.Media.Brush CreateBrush(int foregroundHexColorValue, int backgroundHexColorValue, string gradientMode);
        void SetFillColors(UIElement control, string gradientMode, int foregroundHexColorValue, int backgroundHexColorValue);
        IAppearanceAdapter GetAppearanceAdapter(UIElement control);
        /// <summary>
        /// Both color converters read the same packed int, one returning a WPF color and the other
        /// a System.Drawing color.
        /// </summary>
        System.Windows.Media.Color ConvertToColorFX(int abgr);
        System.Drawing.Color ConvertToColor(int abgr);
        void SetBevelStyle(UIElement control, string borderStyle, double lineWidth);
        BevelStyle GetBevelStyle(string borderStyle);
        /// <summary>
        /// The copy comes back through the out parameter, not as a return value.
        /// </summary>
        void CopyDataItem(IImportDataItemLight fromItem, out IImportDataItemLight toItem);
        string RenameOrCreateCopyOfStringTag(string tagName, short lengt, bool renameTag);
        string GetDataItemNameWithoutGlobalPart(string globalDataItemName);
        int GetGlobalPartDataItemNameLength(IImportDataItemLight dataItemLight);
        bool FirstTimeTagHandled(string tagToSetOffsetGainTo);
        IImportDataItemLight GetTagWithSameOffsetAndGain(string tagToSetOffsetGainTo, double offset, double gain);
        IImportDataItemLight GetTagByName(string name);
        Private.IImportGlobalDataItem GetTagWithGlobalDataItemProperties(string tagName);
        string ConvertDataTypeToString(BEDATATYPE beDataType);
        IImportDataItemLight GetDataItemCopy(string tagToSetOffsetGainTo);
        IReadOnlyCollection<IImportDataItemLight> GetExistingTagsByGainAndOffset(IImportDataItemLight dataItem, bool includeControllerNumber = false);
        IImportDataItemLight FindTagByNameWithSameOffsetAndGain(string tagToSetOffsetGainTo, double offset, double gain);
    }
}
