/*
 * Records an object reference for targets whose exact runtime type appears in a list of control
 * types. The item stores the target's full name and the type's assembly qualified name. The list
 * starts with the media player, the chart and several host controls, and more types can be added
 * through the explicit IObjectCrossReferenceFinder.AddType.
 */
using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.ActionMenu;
using Peldevio.ApplicationFramework.Controls.AnimatedLabel;
using Peldevio.ApplicationFramework.Controls.Chart;
using Peldevio.ApplicationFramework.Controls.DateTimePicker;
using Peldevio.ApplicationFramework.Controls.DateTimeRoller;
using Peldevio.ApplicationFramework.Controls.Media;
using Peldevio.ApplicationFramework.Controls.RollerPanel;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Interfaces.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{
    public class ObjectCrossReferenceFinder : CrossReferenceFinder, IObjectCrossReferenceFinder
    {
        private readonly IList<Type> m_Types;

        public ObjectCrossReferenceFinder() : base(nameof(CrossReferenceTypes.Object))
        {
            m_Types = new List<Type>(new[]
                {
                    typeof (MediaPlayer),
                    typeof (ChartHost),
                    typeof (ActionMenuHost),
                    typeof (AnimatedLabelHost),
                    typeof (RollerPanelHost),
                    typeof (DateTimeRollerHost),
                    typeof (DateTimePickerHost),
                });
        }

        /// <summary>
        /// Finds all objects of a given type and performs a cross reference.
        /// </summary>
        public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer, object target, Action<TTarget, string, TSource> actionToPerform)
        {
            var type = target.GetType();

            // Contains compares Type objects for equality, so a subclass of a listed control does
            // not match unless it is added itself.
            if (!m_Types.Contains(type))
            {
                return;                
            }

            var targetFullName = ElementHelper.GetFullName(target);
            // The assembly qualified name identifies the type together with its assembly.
            var crossReferenceItem = new ObjectCrossReferenceItem(targetFullName, type.AssemblyQualifiedName);

            storageContainer.AddReference(crossReferenceItem);
        }

        /// <inheritdoc/>
        void IObjectCrossReferenceFinder.AddType(Type type)
        {
            // Appends without checking for duplicates; a repeated type only makes the list longer,
            // since matching uses Contains.
            m_Types.Add(type);
        }
    }
}
