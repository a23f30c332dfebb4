/*
 * Keeps back-and-forward screen history in two stacks. Pushing a new screen adds it to the back
 * stack and empties the forward stack. Back and Forward each pop one stack and push the caller's
 * current screen onto the other. Before any push, ShrinkStackIfNecessary trims a stack that has
 * reached stackCapacity by dropping its oldest entries, so neither stack holds more than 60.
 */
using Peldevio.ApplicationFramework.Interfaces.ScreenNavigation;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.Screen
{
    public class NavigationStackManager
    {
        #region --- Members ---

        /// <summary>
        /// Entry count that triggers a trim before the next push: a push at 59 entries reaches 60,
        /// and the push after that trims first.
        /// </summary>
        private const int stackCapacity = 60;
        private Stack<ScreenStackInfo> forwardStack;
        private Stack<ScreenStackInfo> backStack;

        #endregion

        #region --- Constructors ---

        public NavigationStackManager()
        {
            this.forwardStack = new Stack<ScreenStackInfo>(stackCapacity + 1);
            this.backStack = new Stack<ScreenStackInfo>(stackCapacity + 1);
        }

        #endregion

        #region --- Public Methods ---
        /// <summary>
        /// A new screen starts a fresh line of history, so the forward stack is cleared and earlier
        /// Forward targets are lost.
        /// </summary>
        public void PushScreenToStack(ScreenStackInfo screenInfo)
        {
            this.ShrinkStackIfNecessary(ref this.backStack);

            this.backStack.Push(screenInfo);

            this.forwardStack.Clear();
        }

        /// <summary>
        /// Return the object at the top of the forwardStack without removing it.
        /// </summary>
        public ScreenStackInfo PeekForwardStack()
        {
            if (this.forwardStack.Count > 0)
            {
                ScreenStackInfo screenInfo = this.forwardStack.Peek();
                return screenInfo;
            }
            return null;
        }

        /// <summary>
        /// Return the object at the top of the backstack without removing it.
        /// </summary>
        public ScreenStackInfo PeekBackStack()
        {
            if (this.backStack.Count > 0)
            {
                ScreenStackInfo screenInfo = this.backStack.Peek();
                return screenInfo;
            }
            return null;
        }

        /// <summary>
        /// Returns null and leaves both stacks unchanged when there is nothing to go forward to;
        /// otherwise the caller's current screen becomes the next Back target.
        /// </summary>
        public ScreenStackInfo Forward(ScreenStackInfo currentScreen)
        {
            if (this.forwardStack.Count > 0)
            {
                ScreenStackInfo screenInfo = this.forwardStack.Pop();
                this.ShrinkStackIfNecessary(ref this.backStack);
                this.backStack.Push(currentScreen);
                return screenInfo;
            }
            return null;
        }

        /// <summary>
        /// Returns the number of element in the forwardStack.
        /// </summary>
        public int ForwardCount
        {
            get
            {
                return this.forwardStack.Count;
            }
        }

        /// <summary>
        /// Mirrors Forward: pops the back stack and keeps currentScreen on the forward stack so
        /// Forward can return to it; returns null with no change when the back stack is empty.
        /// </summary>
        public ScreenStackInfo Back(ScreenStackInfo currentScreen)
        {
            if (this.backStack.Count > 0)
            {
                ScreenStackInfo screenInfo = this.backStack.Pop();
                this.ShrinkStackIfNecessary(ref this.forwardStack);
                this.forwardStack.Push(currentScreen);
                return screenInfo;
            }
            return null;
        }

        /// <summary>
        /// Returns the number of elements in the backStack.
        /// </summary>
        public int BackCount
        {
            get
            {
                return this.backStack.Count;
            }
        }

        #endregion
        #region --- Private Methods ---
        private void ShrinkStackIfNecessary(ref Stack<ScreenStackInfo> stackToShrink)
        {
            if (stackToShrink.Count >= stackCapacity)
            {
                ScreenStackInfo[] screenStackInfoArray = stackToShrink.ToArray(); //gets elements highest index -> first index.
                stackToShrink.Clear();
                // ToArray puts the newest entry at index 0, so walking down from Length -
                // stackCapacity / 6 to 0 pushes the kept entries oldest first and leaves the
                // newest on top; with 60 entries i runs from 50 to 0, keeping 51 and dropping the
                // 9 oldest at indices 51 to 59.
                for (int i = screenStackInfoArray.Length - stackCapacity / 6; i >= 0; --i)
                {
                    stackToShrink.Push(screenStackInfoArray[i]);
                }
            }
        }
        #endregion

    }
}
