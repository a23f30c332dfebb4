/*
 * Root designer for a LedManager that keeps the manager's LED list in step with the project's
 * target terminal. When a design finishes loading and holds no component besides the root, it
 * reads the terminal's LED count from the target service and creates that many LEDs inside one
 * designer transaction. When the terminal changes through ILedDesigner, it adds or removes only
 * the difference. It then returns a message describing the change, or an empty string when the
 * count is the same.
 */
using System;
using Core.Api.ProjectTarget;
using log4net;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Leds
{
    using System.ComponentModel.Design;

    public sealed class LedRootDesigner : DesignerBase, ILedDesigner
    {
        private static readonly ILog Log =
        LogManager.GetLogger (typeof (LedRootDesigner));
        /// <summary>
        /// The designer shows LedDesignerView and registers Led as an action type.
        /// </summary>
        public LedRootDesigner() : base (typeof (LedDesignerView))
        {
            this.AddActionType (typeof (Led));
        }

        #region Properties

        public LedManager LedManager
        {
            get
        {
                // The direct cast throws if the designed component is not a LedManager.
                return (LedManager)base.Component;
            }
        }

        #endregion

        #region Methods

        private void InitializeLeds ()
        {
            using (DesignerTransaction transaction = GetDesignerHost ().CreateTransaction ("OnTargetChanged"))
            {
                try
                {
                    var targetService = this.GetService (typeof (ITargetService)) as ITargetService;

                    // Without a target service the count stays zero, so CreateLeds receives 0.
                    var numberOfLeds = 0;
                    if (targetService != null)
                    {
                        var currentTerminal = targetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal> ();

                        numberOfLeds = currentTerminal.NumberOfLeds;
                    }

                    this.LedManager.CreateLeds (numberOfLeds);
                }
                catch (Exception x)
                {
                    // Any failure is logged at debug level, and the method returns before Commit.
                    // Disposing the uncommitted transaction then cancels it, which rolls back any
                    // partly created LEDs.
                    Log.Debug ("HandleTargetChanged", x);
                    return;
                }


                transaction.Commit ();
            }
        }

        private void RemoveLeds (int numberToRemove )
        {
            this.LedManager.RemoveLeds (numberToRemove );
        }

        private void AddLeds (int start, int numberToAdd )
        {
            this.LedManager.AddLeds (start, numberToAdd );
        }

        private static string GetChangeMessage (ITerminal oldTerminal, ITerminal newTerminal, bool added, int number )
        {
            string change;

            if (added)
        {
                change = string.Format (TextsIde.LedsAddedOnTargetChange, number );
        }
            else
            {
                change = string.Format (TextsIde.LedsRemovedOnTargetChange, number );
                }

            return change + string.Format (TextsIde.LedsDifferenceTargetChange, newTerminal.Name, newTerminal.NumberOfFunctionKeys, oldTerminal.Name, oldTerminal.NumberOfFunctionKeys);
        }

        private string TerminalChanged (ITerminal oldTerminal, ITerminal newTerminal)
        {
            if (oldTerminal.NumberOfLeds == newTerminal.NumberOfLeds )
            {
                return string.Empty;
            }

            // Example: going from 8 LEDs to 5 gives a difference of 3, so three LEDs are removed.
            // Going from 5 to 8 calls AddLeds(5, 3), which adds three LEDs starting at 5.
            int difference = Math.Abs (oldTerminal.NumberOfLeds - newTerminal.NumberOfLeds );

            if (oldTerminal.NumberOfLeds > newTerminal.NumberOfLeds )
            {
                this.RemoveLeds (difference );

                return GetChangeMessage (oldTerminal, newTerminal, false, difference );
            }


            this.AddLeds (oldTerminal.NumberOfLeds, difference );

            return GetChangeMessage (oldTerminal, newTerminal, true, difference );
        }
        #endregion

        #region Overrides

        protected override void LoadCompleted ()
        {
            // A count of one or less means the container holds no component besides the root, and
            // only then are LEDs created.
            if (this.GetDesignerHost ().Container.Components.Count <= 1)
            {
                this.InitializeLeds ();
            }
        }

        #endregion

        #region ILedDesigner members

        string ILedDesigner.TerminalChanged (ITerminal oldTerminal, ITerminal newTerminal)
        {
            return this.TerminalChanged (oldTerminal, newTerminal);
        }

        #endregion
    }
}
