using System.Collections.Generic;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Controls.Commands;
using Peldevio.ApplicationFramework.Controls.Undo;
using Peldevio.ApplicationFramework.Interfaces;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeControls
{
    [Collection(Tests.CoreParts.ServiceContainerCollection.Name)]
    public class UndoUnitAndCommandFacadeTests
    {
        /// <summary>A unit that keeps one value of a shared box, as the element units keep property values.</summary>
        sealed class BoxUndoUnit : UndoUnit
        {
            readonly string[] box;
            readonly string kept;

            public BoxUndoUnit(string description, string[] box) : base(description)
            {
                this.box = box;
                kept = box[0];
            }

            public string Kept => kept;

            protected override void DoUndo() => box[0] = kept;

            protected override IUndoUnit CreateRedoUnit() => new BoxUndoUnit(UndoDescription, box);
        }

        [Fact]
        public void UndoRestoresTheKeptStateAndHandsTheStateItUndidToTheActiveUndoServiceAsRedo()
        {
            var registered = new List<object>();
            var undoService = new ServiceDouble<IUndoService>().On("RegisterUndoUnit", args => { registered.Add(args[0]); return null; }).Service;
            var undoManager = new ServiceDouble<IUndoManager>().On("get_ActiveUndoService", args => undoService).Service;
            ServiceContainerCF.Instance.Clear();
            ServiceContainerCF.Instance.AddService(typeof(IUndoManager), undoManager);
            try
            {
                var box = new[] { "before" };
                var unit = new BoxUndoUnit("Edit", box);
                unit.Register();
                box[0] = "after";

                ((IUndoUnit)unit).Undo();

                Assert.Equal("before", box[0]);
                Assert.Same(unit, registered[0]);
                var redo = Assert.IsType<BoxUndoUnit>(registered[1]);
                Assert.Equal("after", redo.Kept);
            }
            finally
            {
                ServiceContainerCF.Instance.Clear();
            }
        }

        [Fact]
        public void PropertiesAreReadThroughTheGlobalCommandServiceAndDefaultWithoutIt()
        {
            ServiceContainerCF.Instance.Clear();
            try
            {
                Assert.Equal(5, CommandFacade.Instance.GetProperty("FontSize", 5));

                var globalCommandService = new ServiceDouble<IGlobalCommandService>()
                    .On("GetProperty", args => (string)args[0] == "FontSize" ? (object)12 : args[1]).Service;
                ServiceContainerCF.Instance.AddService(typeof(IGlobalCommandService), globalCommandService);

                Assert.Equal(12, CommandFacade.Instance.GetProperty("FontSize", 5));
            }
            finally
            {
                ServiceContainerCF.Instance.Clear();
            }
        }
    }
}
