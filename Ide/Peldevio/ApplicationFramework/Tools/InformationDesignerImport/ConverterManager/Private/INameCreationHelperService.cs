/*
 * Name helpers for import: they fetch or create designer items and the message library through a
 * project manager, and they make valid group names, unique expression names and names unique
 * within a collection. They also clean or convert strings.
 */
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.MessageLibrary;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Private
{
    public interface INameCreationHelperService
    {
        INameCreationService NameCreationService { get; }

        /// <summary>
        /// T is limited to DesignerItemBase types, so the found or created item comes back already
        /// typed.
        /// </summary>
        T GetOrCreateDesignerItem<T>(IProjectManager projectManager, string name) where T : DesignerItemBase;

        MessageLibrary.MessageLibrary GetMessageLibrary(IProjectManager projectManager);
        string GetValidTextLibraryGroupName(IConverterManager converterManager, string name);

        string CreateUniqueExpressionName(string expressionName);
        string CreateValidName(string informationDesignerName, ICollection<string> collection);

        string ConvertAndRemoveIllegalCharactersInName(string str);

        string ConvertToUnicode(string str);
    }
}
