using System;
using System.Collections.Generic;
using System.Drawing;
using Syncfusion.Windows.Forms.Diagram;

namespace Peldevio.ApplicationFramework.Tools.NavigationManager
{
    // Layout manager which arranges the nodes of the model in a tree.
    public partial class TreeLayoutManager : LayoutManager
    {
        #region Member Fields

        private readonly int horizontalSpacing; // Horizontal spacing between nodes.
        private readonly int verticalSpacing;   // Vertical spacing between nodes.
        private readonly int margin;            // Margin above and below the tree.
        private readonly float minimumWidth;    // Minimum width of the model.
        private readonly float minimumHeight;   // Minimum height of the model.
        #endregion Member Fields

        #region Construction and Destruction

        public TreeLayoutManager(Model model, float rotationAngle, int horizontalSpacing, int verticalSpacing, int margin) : base(model)
        {
            this.horizontalSpacing = horizontalSpacing;
            this.verticalSpacing = verticalSpacing;
            minimumWidth = model.Width;
            minimumHeight = model.Height;
            this.margin = margin;
        }
        #endregion // Construction and Destruction

        #region Methods

        public override bool UpdateLayout(object contextInfo)
        {
            if (Model == null)
                return false;

            SetSymbolDepth();
            List<ScreenSymbol> treeList = GetTreesInModel();

            // Roots are set to depth 1 after every symbol was reset to 0, so the row formula puts
            // roots at the top margin.
            foreach (ScreenSymbol symbol in treeList)
                symbol.Depth = 1; // depth 1 used for tree symbol

            var symbolLabelWidths = GetSymbolLabelWidths(treeList);
            int newModelWidth = default;
            foreach (var tree in treeList)
            {
                // A tree's own entry in its width map is the width of the whole tree.
                newModelWidth += symbolLabelWidths[tree][tree];
            }

            // Only one margin is added here, although placement starts one margin in from the
            // left.
            newModelWidth += margin;

            float currentWidth = Model.Width;
            // The model only grows before placement, so every symbol lands inside it. It only
            // shrinks after placement, below.
            if (newModelWidth > currentWidth)
            {
                // The size never drops below the size the model had when this manager was built.
                Model.Width = Math.Max(newModelWidth, minimumWidth);
            }

            var symbolSize = GetSymbolSize();
            float currentHeight = Model.Height;
            if (symbolSize > currentHeight)
            {
                Model.Height = Math.Max(symbolSize, minimumHeight);
            }

            if (treeList.Count > 0)
            {
                // Calculate the tree symbol X offsets and shift all the descendant of the tree symbol below that.
                // It decides the place where the whole tree should be placed in the model.
                RectangleF bounds = Model.Bounds;
                float x = bounds.Left + margin;
                Queue<LayoutInfo> layoutInfoQueue = new Queue<LayoutInfo>();
                // Shared across all trees, so a symbol placed under one tree is not placed again
                // under another.
                Dictionary<ScreenSymbol, ScreenSymbol> screenSymbolDictionary = new Dictionary<ScreenSymbol, ScreenSymbol>();
                float y = 0;

                foreach (ScreenSymbol treeSymbol in treeList)
                {
                    Dictionary<ScreenSymbol, int> treeLabelWidths = symbolLabelWidths[treeSymbol];
                    float height = treeLabelWidths[treeSymbol];
                    // y is the right edge of this tree's slot, and the next tree starts there,
                    // e.g. margin 20 and widths 100 and 60 give slots 20..120 and 120..180.
                    y = x + height;
                    LayoutInfo layout = new LayoutInfo(x, y, treeSymbol);
                    screenSymbolDictionary.Add(treeSymbol, treeSymbol);

                    LayoutScreenSymbol(layout, layoutInfoQueue, screenSymbolDictionary, treeLabelWidths);
                    x = y;
                }
            }

            // If the width has been changed then resize the range of the model.
            if (newModelWidth < currentWidth)
                Model.Width = Math.Max(newModelWidth, minimumWidth);
            // If the height has been changed then resize the range of the model.
            if (symbolSize < currentHeight)
                Model.Height = Math.Max(symbolSize, minimumHeight);

            // Raise the OnLayoutUpdated event.
            OnLayoutUpdated(EventArgs.Empty);
            return true;
        }

        // Resets the depth of all screen symbols in the model to 0.
        private void SetSymbolDepth()
        {
            foreach (INode node in Model.Nodes)
            {
                IScreenSymbol symbol = node as IScreenSymbol;
                if (symbol != null)
                {
                    // Every screen symbol starts at 0, so depths left over from an earlier layout
                    // do not count.
                    symbol.Depth = 0;
                }
            }
        }

        // Layouts the screen symbol based on the given layout info. The children symbols, whose aren't layouted yet,
        // are added to the Queue.
        private void LayoutScreenSymbol(LayoutInfo layout, Queue<LayoutInfo> queue, Dictionary<ScreenSymbol, ScreenSymbol> visitedScreenSymbols, Dictionary<ScreenSymbol, int> symbolLabelWidths)
        {
            float x = layout.snap_X1;
            float y = layout.snap_Y1;
            ScreenSymbol screenSymbol = layout.snap_symbol1;
            int symbolDepth = screenSymbol.Depth;
            float width = screenSymbol.Width;

            // The row comes from the depth, with depth 1 at the top margin, e.g. depth 3, spacing
            // 30, height 50, margin 20 gives Y = 2 * 80 + 20 = 180.
            screenSymbol.Y = ((symbolDepth - 1) * (verticalSpacing + screenSymbol.Height)) + margin;
            // The symbol is centred in its slot, e.g. slot 20..120 with width 40 gives X = 70 - 20
            // = 50.
            float end = (x + y) / 2;
            screenSymbol.X = end - (width / 2);
            float currentX = x;

            var children = screenSymbol.Children;
            if (children.Count > 0)
            {
                foreach (ScreenSymbol child in children)
                {
                    // A child already placed, or one outside this tree's width map, is skipped, so
                    // a shared screen is placed only once.
                    if (visitedScreenSymbols.ContainsKey(child) || !symbolLabelWidths.ContainsKey(child))
                        continue;

                    float labelWidth = symbolLabelWidths[child];
                    // Each child gets a slot as wide as its subtree, laid left to right from the
                    // parent's left edge.
                    float nextX = currentX + labelWidth;
                    visitedScreenSymbols.Add(child, child);
                    queue.Enqueue(new LayoutInfo(currentX, nextX, child));
                    currentX = nextX;
                }
            }

            // The queue is drained inside the recursion, so children are placed level by level in
            // the order they were queued.
            while (queue.Count > 0)
            {
                LayoutScreenSymbol(queue.Dequeue(), queue, visitedScreenSymbols, symbolLabelWidths);
            }
        }

        // Gets the trees in the model as a List.
        private List<ScreenSymbol> GetTreesInModel()
        {
            List<ScreenSymbol> treeList = new List<ScreenSymbol>();
            List<ScreenSymbol> attachedSymbols = new List<ScreenSymbol>();

            foreach (INode node in (Model as Model).Nodes)
            {
                ScreenSymbol symbol = node as ScreenSymbol;
                if ((symbol is ScreenSymbol) && !attachedSymbols.Contains(symbol))
                {
                    List<ScreenSymbol> symbols = new List<ScreenSymbol>();
                    IsTreeSymbol(symbol, treeList, symbols, attachedSymbols);
                }
            }

            return treeList;
        }

        // Checks whether the symbol is a tree symbol or not.
        private void IsTreeSymbol(ScreenSymbol symbol, List<ScreenSymbol> treeList, List<ScreenSymbol> visitedSymbols, List<ScreenSymbol> attachedSymbols)
        {
            treeList.Add(symbol);
            GetTreeSymbols(symbol, treeList, visitedSymbols, attachedSymbols);
        }

        // Gets the symbols in a tree symbol
        private void GetTreeSymbols(ScreenSymbol symbol, List<ScreenSymbol> list, List<ScreenSymbol> visitedSymbols, List<ScreenSymbol> attachedSymbolsList)
        {
            // A symbol already seen on this walk means a cycle, and stopping here keeps the
            // recursion finite.
            if (visitedSymbols.Contains(symbol))
                return; // cycle in the tree found

            visitedSymbols.Add(symbol);
            // Symbols recorded here are not taken as the start of another tree.
            attachedSymbolsList.Add(symbol);
            foreach (ScreenSymbol child in symbol.Children)
            {
                // Remove used children from the list.
                list.Remove(child);

                // Traverse children's children.
                GetTreeSymbols(child, list, visitedSymbols, attachedSymbolsList);
            }
        }

        // Gets the symbol label widths of all the trees.
        private Dictionary<ScreenSymbol, Dictionary<ScreenSymbol, int>> GetSymbolLabelWidths(List<ScreenSymbol> treeList)
        {
            Dictionary<ScreenSymbol, Dictionary<ScreenSymbol, int>> symbolLabelWidthList = new Dictionary<ScreenSymbol, Dictionary<ScreenSymbol, int>>();
            Dictionary<ScreenSymbol, int> layoutedSymbolDictionary = new Dictionary<ScreenSymbol, int>();

            foreach (ScreenSymbol treeNodeSymbol in treeList)
            {
                Dictionary<ScreenSymbol, int> descendantsOfTreeNode = GetTreeNodeLabelWidths(treeNodeSymbol, layoutedSymbolDictionary);
                symbolLabelWidthList.Add(treeNodeSymbol, descendantsOfTreeNode);
            }

            return symbolLabelWidthList;
        }

        // Gets the symbol label widths of a specific tree node.
        private Dictionary<ScreenSymbol, int> GetTreeNodeLabelWidths(ScreenSymbol treeNodeSymbol, Dictionary<ScreenSymbol, int> layoutedSymbolDictionary)
        {
            Dictionary<ScreenSymbol, int> symbolLabelWidthofTree = new Dictionary<ScreenSymbol, int>();
            GetTreeNodeLabelWidthsRecursively(treeNodeSymbol, symbolLabelWidthofTree, layoutedSymbolDictionary);
            return symbolLabelWidthofTree;
        }

        // Gets symbol label widths of a tree node
        private int GetTreeNodeLabelWidthsRecursively(ScreenSymbol node, Dictionary<ScreenSymbol, int> symbolLabelWidthofTree, Dictionary<ScreenSymbol, int> layoutedSymbolDictionary)
        {
            #region Contracts

            // The cache is shared across all trees, so a symbol reached from a second tree is not
            // walked again and returns its first computed width.
            if (layoutedSymbolDictionary.ContainsKey(node))
                return layoutedSymbolDictionary[node];

            #endregion // Contracts

            float maxLabelWidth = 0;
            bool isChildFound = false;
            foreach (ScreenSymbol child in node.Children)
            {
                // Only children on a deeper level count towards the width, so links back up or
                // sideways do not widen the parent.
                if (child.Depth > node.Depth)
                {
                    isChildFound = true;
                    maxLabelWidth += GetTreeNodeLabelWidthsRecursively(child, symbolLabelWidthofTree, layoutedSymbolDictionary);
                }
            }

            // The cache stores the children's sum before the leaf fallback below, so a leaf is
            // cached as 0 while this tree's map gets its symbol width.
            layoutedSymbolDictionary.Add(node, (int)maxLabelWidth);
            // A leaf, or a node whose children add up to nothing, takes its own width plus
            // spacing, e.g. 80 + 20 = 100.
            if (!isChildFound || maxLabelWidth == 0) // if no children width, then layout with symbol size
                maxLabelWidth = (node as SymbolBase).Width + horizontalSpacing;

            if (!symbolLabelWidthofTree.ContainsKey(node))
                symbolLabelWidthofTree.Add(node, (int)maxLabelWidth);
            else
                symbolLabelWidthofTree[node] = (int)maxLabelWidth;

            return (int)maxLabelWidth;
        }

        // Gets the symbol size of the model.
        private int GetSymbolSize()
        {
            float height = 0;
            ScreenSymbol symbol = null;
            int symbolDepth = 0;
            // Depth and height are taken over all symbols, so the tallest symbol sets the row
            // pitch used for the height.
            foreach (INode node in Model.Nodes)
            {
                if (node is ScreenSymbol)
                {
                    symbol = node as ScreenSymbol;
                    if (symbol.Depth > symbolDepth)
                        symbolDepth = symbol.Depth;
                    // Find the tallest symbol
                    if ((symbol as SymbolBase).Height > height)
                        height = (symbol as SymbolBase).Height;
                }
            }

            int symbolSize = 0;
            // With no screen symbols the size stays 0, and the model falls back to its minimum
            // height.
            if (symbol != null)
                symbolSize = symbolDepth * ((int)height + verticalSpacing) + margin;
            return symbolSize;
        }
        #endregion Methods
    }
}
