/*
 * Merges the plain-text language files that sit beside the template and extension multi-language
 * XML files, and collects every output in one MergeResult. Execute handles the Designer pair
 * first, then three file pairs for each supported language. ExecuteByLang takes only the extension
 * entries whose keys are in settings.ExtensionKeys, and reports any key the template already has
 * as an error. Append takes every extension entry whose key the template lacks, and keeps the
 * template's value on a clash without reporting it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Resources;

using T = Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.MultiLanguages.LanguageFileMergeCommand;
using L = Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.MultiLanguages.MultiLanguageItemMergeCommand;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.MultiLanguages
{
    /// <summary>
    /// Runs after MultiLanguageItemMergeCommand (the last type, the one it depends on), the command
    /// that fills SupportedLanguages and ExtensionKeys, which this command reads.
    /// </summary>
    [ExportMergeCommand(typeof(IMergeCommand), typeof(T), typeof(IMultiLanguagesCommand), typeof(L))]
    internal class LanguageFileMergeCommand : IMultiLanguagesCommand
    {
        #region Constant definition

        /// <summary>
        /// This is passed to Path.ChangeExtension, which adds the missing dot, so "Designer.lng"
        /// becomes "Designer.Default" and a language path "dir/en" becomes "dir/en.Default".
        /// </summary>
        private const string DEFAULT_LANGUAGE = @"Default";
        private const string TEXTID_LNG_FILENAME = @"TextIDs.lng";
        private const string DESIGNER_LNG_FILENAME = @"Designer.lng";
        private const string LNG_EXTENSION = @".lng";

        #endregion

        #region Ideclared variables

        /// <summary>
        /// Supplies the two XML paths whose folders hold the language files, plus
        /// SupportedLanguages and ExtensionKeys.
        /// </summary>
        private readonly IMultiLanguagesSettings settings;
        private readonly IFileInfoFactory fileInfoFactory;

        #endregion

        [System.ComponentModel.Composition.ImportingConstructor]
        public LanguageFileMergeCommand(IMultiLanguagesSettings s, IFileInfoFactory f)
        {
            this.settings = s;
            this.fileInfoFactory = f;
        }

        #region IMergeCommand implementation
        public MergeResult Execute()
        {
            // A single result shared by every ExecuteByLang and Append call, so statuses and files
            // from all languages accumulate here.
            var mergeResult = new MergeResult();

            // Merge Default
            var defaultBaseLanguageFileName = Path.Combine(Path.GetDirectoryName(settings.TemplateMultiLanguagesFile.Path), DESIGNER_LNG_FILENAME);
            // Both names end in Designer.lng, but ExecuteByLang swaps that extension for Default,
            // so the pair actually compared is Designer.Default in each folder.
            var defaultExtendLanguageFileName = Path.Combine(Path.GetDirectoryName(settings.ExtensionMultiLanguagesFile.Path), DESIGNER_LNG_FILENAME);
            this.ExecuteByLang(defaultBaseLanguageFileName, defaultExtendLanguageFileName, DEFAULT_LANGUAGE, mergeResult);

            // Merge others
            foreach (var lang in this.settings.SupportedLanguages)
            {
                // The language name is used as a file name without an extension, and the helpers
                // add one with ChangeExtension. A name that already contains a dot would have its
                // last segment replaced.
                var baseLanguageFileName = Path.Combine(Path.GetDirectoryName(settings.TemplateMultiLanguagesFile.Path), lang);
                var extendLanguageFileName = Path.Combine(Path.GetDirectoryName(settings.ExtensionMultiLanguagesFile.Path), lang);
                // For language "en" the three calls read en.lng, en.Default and en.TextIDs.lng.
                // Only the TextIDs pair goes through Append, which ignores ExtensionKeys.
                this.ExecuteByLang(baseLanguageFileName, extendLanguageFileName, LNG_EXTENSION, mergeResult);
                this.ExecuteByLang(baseLanguageFileName, extendLanguageFileName, DEFAULT_LANGUAGE, mergeResult);
                this.Append(baseLanguageFileName, extendLanguageFileName, TEXTID_LNG_FILENAME, mergeResult);
            }
            return mergeResult;
        }
        #endregion
        /// <summary>
        /// Base側に無いKeyのみを
        /// 拡張プロジェクトから追加する
        /// </summary>
        private void Append(string sourceFile, string extendFile, string extension, MergeResult mergeResult)
        {
            var baseTextFileName = Path.ChangeExtension(sourceFile, extension);
            var extendTextFileName = Path.ChangeExtension(extendFile, extension);

            // Existence is checked before any loading. Both LanguageFileInfo objects are built
            // even when a file is missing, because the extension one may be queued as it stands.
            var isSourceFileExist = this.fileInfoFactory.Exists(baseTextFileName);
            var isExtendFileExist = this.fileInfoFactory.Exists(extendTextFileName);
            var baseTextFile = this.fileInfoFactory.CreateFileInfo<LanguageFileInfo>(baseTextFileName);
            var extendTextFile = this.fileInfoFactory.CreateFileInfo<LanguageFileInfo>(extendTextFileName);

            // 片方しか無い場合はマージしない
            if (!(isSourceFileExist && isExtendFileExist))
            {
                // If only the extension file exists, it is queued unchanged. If only the template
                // file exists, or neither does, nothing is queued.
                if ((!isSourceFileExist) && isExtendFileExist)
                {
                    mergeResult.AddFileToMerge(extendTextFile);
                }
                return;
            }

            // The template dictionary is extended in place, so template values win. For example,
            // template {A,B} and extension {B,C} give {A,B,C}, with B keeping its template value.
            var baseTextFileDic = baseTextFile.LoadCsvDocument();
            var extendTextFileDic = extendTextFile.LoadCsvDocument();


            //1.Base側に同じKeyがあったら消す
            var extendKeyValueFixed = extendTextFileDic.Where(d => (!baseTextFileDic.ContainsKey(d.Key))).ToDictionary(d => d.Key, d => d.Value);

            // 2.Base側にExtensionのKeyValueを追加

            baseTextFileDic.AddRange(extendKeyValueFixed);

            // 3. 出力したファイルを拡張プロジェクトにmergeする
            mergeResult.AddFileToMerge(baseTextFile);
        }
        /// <summary>
        /// 拡張キーの項目のみをマージし、
        /// Baseと重複したキーはエラーにする
        /// </summary>
        private void ExecuteByLang(string sourceFile, string extendFile, string extension, MergeResult mergeResult)
        {

            var baseTextFileName = Path.ChangeExtension(sourceFile, extension);
            var extendTextFileName = Path.ChangeExtension(extendFile, extension);

            var isSourceFileExist = this.fileInfoFactory.Exists(baseTextFileName);
            var isExtendFileExist = this.fileInfoFactory.Exists(extendTextFileName);
            var baseTextFile = this.fileInfoFactory.CreateFileInfo<LanguageFileInfo>(baseTextFileName);
            var extendTextFile = this.fileInfoFactory.CreateFileInfo<LanguageFileInfo>(extendTextFileName);

            // 片方しか無い場合はマージしない
            if (!(isSourceFileExist && isExtendFileExist))
            {
                if ((!isSourceFileExist) && isExtendFileExist)
                {
                    mergeResult.AddFileToMerge(extendTextFile);
                }
                return;
            }

            // Only extension entries whose keys are in ExtensionKeys are taken; other entries are
            // ignored even when the template lacks them. If ExtensionKeys is empty, nothing is
            // added, but the template file is still queued.
            var baseTextFileDic = baseTextFile.LoadCsvDocument();
            var extendTextFileDic = extendTextFile.LoadCsvDocument();

            //1.拡張キーの項目だけを取り出す
            var extendSubDic = extendTextFileDic.Where(d => this.settings.ExtensionKeys.Contains(d.Key)).ToDictionary(d => d.Key, d => d.Value);

            //2.Base側に同じKeyがある項目
            var conflictTexts = extendSubDic.Where(d => baseTextFileDic.ContainsKey(d.Key)).ToDictionary(d => d.Key, d => d.Value);

            // 3: 重複した項目はダイアログを出して除外する
            if (conflictTexts.Any())
            {
                // Conflicting keys are reported as one Error naming the template file, then
                // removed so the template value stays, and the merge goes on. For example,
                // ExtensionKeys {X,Y}, extension {X,Y,Z} and template {X} give an error for X and
                // add only Y.
                var extraSection = conflictTexts.Keys;
                mergeResult.AddMergeResultStatus(MergeResultStatusSeverity.Error, ProjectMergeTextsIde.MergeLng_Conflict_In_MultiLanguage.CurrentCultureFormat(Path.GetFileName(baseTextFileName), extraSection.ToString("; ")));
                extraSection.Each(s =>
                {
                    // This removes from extendSubDic while enumerating the keys of conflictTexts,
                    // which is a separate dictionary, so the enumeration is not disturbed.
                    extendSubDic.Remove(s);
                });
            }
            // 4. ExtensionのKeyValueを追加
            baseTextFileDic.AddRange(extendSubDic);

            // 5. 出力したファイルを拡張プロジェクトにmergeする
            mergeResult.AddFileToMerge(baseTextFile);
        }
    }
}
