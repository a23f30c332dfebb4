/*
 * IDE-side symbol store combining ISymbolService and ISymbolServiceCF. Symbols are added from a
 * path, from a file name plus a Stream, or in bulk. They are looked up, listed, given thumbnails
 * or removed by symbol name. The store also manages gallery folders, raises ItemsChanged, finds
 * the symbols elements use and removes unused symbols.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ISymbolServiceIde : ISymbolService, ISymbolServiceCF
    {
        string SymbolFolderPath { get; }
        IList<string> GalleryFolders { get; } 

        string AddSymbol(string symbolPath);
        string AddSymbol(string fileName, Stream stream);
        void AddSymbols(IEnumerable<string> symbolPaths);
        void RemoveSymbol(string symbolName);
        ISymbolInfo GetSymbolInfo(string symbolName);
        IList<ISymbolInfo> GetSymbolList();
        ICollection<string> GetSymbolNameList();
        Image GetThumbnail(string symbolName);
        event EventHandler ItemsChanged;
        void AddSymbolFolder();
        void RemoveSymbolFolder(string folder);
        /// <summary>
        /// TryRemoveSymbolFolder reports success as a bool, unlike RemoveSymbolFolder, which
        /// returns nothing.
        /// </summary>
        bool TryRemoveSymbolFolder(string folderPath);
        string SelectNewSymbol();
        string SelectNewSymbol(string dialogFilter);
        void RemoveUnusedSymbols();
        void FindAndRemoveUnusedSymbols();
        string GetFileName(string symbolName);

        IList<ISymbolSizeInfo> FindSymbolsUsed(FrameworkElement element);
        IList<ISymbolSizeInfo> FindSymbolsUsed(IList<FrameworkElement> elements);

        /// <summary>
        /// Extension a new bitmap symbol file gets for the project's graphics quality mode.
        /// </summary>
        string GetBitmapExtension();
    }
}
