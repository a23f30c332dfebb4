using Core.Api.Service;
using Peldevio.ApplicationFramework.Controls.Undo;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.UndoManager;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeControls
{
    [Collection(Tests.CoreParts.ServiceContainerCollection.Name)]
    public class UndoServiceTests
    {
        sealed class BoxUndoUnit : UndoUnit
        {
            readonly string[] box;
            readonly string kept;

            public BoxUndoUnit(string description, string[] box) : base(description)
            {
                this.box = box;
                kept = box[0];
            }

            protected override void DoUndo() => box[0] = kept;

            protected override IUndoUnit CreateRedoUnit() => new BoxUndoUnit(UndoDescription, box);
        }

        sealed class NoRedoUndoUnit : UndoUnit
        {
            public NoRedoUndoUnit(string description) : base(description)
            {
            }

            protected override void DoUndo()
            {
            }

            protected override IUndoUnit CreateRedoUnit() => new NotRedoableUnit(UndoDescription);
        }

        sealed class NotRedoableUnit : UndoUnit
        {
            public NotRedoableUnit(string description) : base(description)
            {
            }

            protected override void DoUndo() => throw new UndoOperationNotSupportedException();
        }

        [Fact]
        public void TheStackKeepsTheNewest73UnitsUndoesNewestFirstAndRedoesWhatWasUndone()
        {
            IUndoService undoService = new UndoService();
            var undoManager = new ServiceDouble<IUndoManager>().On("get_ActiveUndoService", args => undoService).Service;
            ServiceContainerCF.Instance.Clear();
            ServiceContainerCF.Instance.AddService(typeof(IUndoManager), undoManager);
            try
            {
                var box = new[] { "v0" };
                for (var i = 0; i < 74; i++)
                {
                    undoService.RegisterUndoUnit(new BoxUndoUnit("Edit " + i, box));
                    box[0] = "v" + (i + 1);
                }

                var descriptions = undoService.UndoDescriptions();
                Assert.Equal(73, descriptions.Count);
                Assert.Equal("Edit 73", descriptions[0]);
                Assert.DoesNotContain("Edit 0", descriptions);

                undoService.Undo();
                undoService.Undo();
                Assert.Equal("v72", box[0]);
                Assert.Equal("Edit 72", undoService.RedoDescription);

                undoService.Redo();
                Assert.Equal("v73", box[0]);
                Assert.Equal("Edit 73", undoService.RedoDescription);
                Assert.Equal("Edit 72", undoService.UndoDescription);
            }
            finally
            {
                ServiceContainerCF.Instance.Clear();
            }
        }

        [Fact]
        public void AnEditAfterAFailedRedoLeavesNothingToRedo()
        {
            IUndoService undoService = new UndoService();
            var undoManager = new ServiceDouble<IUndoManager>().On("get_ActiveUndoService", args => undoService).Service;
            ServiceContainerCF.Instance.Clear();
            ServiceContainerCF.Instance.AddService(typeof(IUndoManager), undoManager);
            try
            {
                undoService.RegisterUndoUnit(new NoRedoUndoUnit("Edit 1"));
                undoService.Undo();
                undoService.Redo();

                undoService.RegisterUndoUnit(new NoRedoUndoUnit("Edit 2"));

                Assert.False(undoService.IsRedoAvailable());
                Assert.Equal("Edit 2", undoService.UndoDescription);
            }
            finally
            {
                ServiceContainerCF.Instance.Clear();
            }
        }
    }
}
