/*
 * Names the kinds of cross reference: twelve single-bit flag members that can be OR-ed together,
 * followed by a long run of category names. The category names take consecutive implicit values
 * after the last flag.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Flags for defining the cross reference types.
    /// </summary>
    [Flags]
    public enum CrossReferenceTypes
    {
        /// <summary>
        /// Each flag is its own power of two, from 1 (bit 0) to 2048 (bit 11), so DataItem | Screen
        /// is 33 and each flag can be tested on its own.
        /// </summary>
        DataItem = 1,
        Font = 2,
        Renderable = 4,
        Symbol = 8,
        Recipe = 16,
        Screen = 32,
        DataLogger = 64,
        Trend = 128,
        Uri = 256,
        Object = 512,
        Expression = 1024,
        AlarmViewer = 2048,

        // The categories the cross reference providers, finders and queries name (their ToString is
        // the category name); no code combines them as flags.
        Tag,
        /// <summary>
        /// With no explicit values, Tag takes 2049 and Actions 2050, and so on, which reuses bit
        /// patterns of the flags (2049 is AlarmViewer | DataItem).
        /// </summary>
        Actions,
        DataItems,
        ActionExecutable,
        TextLibrary,
        StructuredTag,
        ScreenObjects,
        Report,
        Alias,
        ZoomLevel,
        TrendViewer,
        TextLibraryInAlarmCrossReference,
        Text,
        Symbols,
        StructuredTagRoot,
        ScreenAliasInstance,
        ScreenAlias,
        Renderables,
        References,
        GlobalData,
        ExtractRender,
        DataReferences,
        DataLoggers,
        Data,
        XamlComponent,
        TextLibraries,
        TagExpression,
        TableName,
        StructuredTags,
        String,
        Script,
        ScreenId,
        ScreenIDReferenceItem,
        ScreenActionAlias,
        OpcDataItem,
        Objects,
        ObjectTextLibrary,
        LogItem,
        LegacyDesigner,
        Integer,
        Image,
        IecTag,
        Formula,
        FontUsageInLanguage,
        Expressions,
        EventHookedScripts,
        EventHookScript,
        DynamicTags,
        DefaultOpcDataItem,
        DatabaseName,
        DatabaseAction,
        Database,
        DDX,
        Controller,
        Command,
        CncObject,
        AliasDataItemReference,
        Alarm,
        ActionLinkParameter,
        Action,
        /// <summary>
        /// AOI is last, at 2109. Inserting a name above it shifts the numeric value of every later
        /// name.
        /// </summary>
        AOI
    }
}
