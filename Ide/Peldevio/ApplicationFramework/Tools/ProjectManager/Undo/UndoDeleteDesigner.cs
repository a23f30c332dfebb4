using System;
using System.ComponentModel.Design;
using System.Linq;
using Peldevio.ApplicationFramework.Controls.Undo;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Undo
{
    /// <summary>
    /// Unit an object can be serialized into which contains a project designer item that is about to be deleted.
    /// </summary>
    public class UndoDeleteDesigner : UndoUnit
    {
        #region Constructors

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="designerProjectItem"></param>
        public UndoDeleteDesigner(IProjectItem designerProjectItem)
            : base(TextsIde.DeleteDesignerUndoText)
        {
            // The item is serialized immediately, so the undo unit keeps the designer's state as
            // it was before the deletion, independent of later changes.
            serializeDesignerProjectItem(designerProjectItem);
        }

        #endregion

        #region Private variables

        /// <summary>
        /// The serialized designer project item.
        /// </summary>
        private string mSerializedUndoObject;

        /// <summary>
        /// This is the serializer for undo-methods.
        /// </summary>
        private IObjectSerializer serializer;

        #endregion

        #region Private Properties

        /// <summary>
        /// This property return an instance of an <see cref="IObjectSerializer"/>
        /// </summary>
        private IObjectSerializer Serializer
        {
            get
            {
                // The serializer is created lazily on first use. A unit built through the private
                // constructor only needs it when DoUndo runs.
                if (serializer == null)
                {
                    serializer = ServiceContainerCF.GetService<IObjectSerializerFactoryIde>().GetSerializer(null, true);
                }

                return serializer;
            }
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Serialize the information from designer projet item.
        /// </summary>
        /// <param name="designerProjectItem"></param>
        private void serializeDesignerProjectItem(IProjectItem designerProjectItem)
        {
            mSerializedUndoObject = Serializer.SerializeToString(designerProjectItem);
        }

        #endregion

        #region implementation of base class UndoUnit

        /// <summary>
        /// Restores the designer project item from the serialized information.
        /// </summary>
        protected override void DoUndo()
        {
            // A null or empty string means nothing was captured, so undo does nothing instead of
            // deserializing empty input.
            if (!string.IsNullOrEmpty(mSerializedUndoObject))
            {
                // The deserialized result is discarded; restoring relies on the deserialization
                // itself recreating the project item.
                Serializer.DeseralizeString(mSerializedUndoObject);
            }
        }

        /// <summary>
        /// Method that is called to create IUndoUnit instance.
        /// </summary>
        /// <returns>IUndoUnit instance</returns>
        protected override IUndoUnit CreateRedoUnit()
        {
            // The redo unit reuses the same serialized string rather than serializing again, so
            // redo and undo work on identical data.
            return new UndoDeleteDesigner(mSerializedUndoObject, TextsIde.DeleteDesignerRedoText);
        }


        /// <summary>
        /// Constructor of UndoDeleteDesigner
        /// </summary>
        /// <param name="serializedUndoObject">String that contains serialized information to undo/redo the deletion</param>
        /// <param name="name">Name of the undo unit</param>
        private UndoDeleteDesigner(string serializedUndoObject, string name)
            : base(name)
        {
            // This constructor skips serialization and only stores the already serialized string
            // and the display name.
            mSerializedUndoObject = serializedUndoObject;
        }

        #endregion
    }
}
