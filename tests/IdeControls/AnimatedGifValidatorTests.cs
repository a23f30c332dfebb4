using System;
using System.Collections.Generic;
using Core.Api.CrossReference;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.CrossReference;
using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeControls
{
    /// <summary>
    /// The build check of animated pictures: a picture whose cross reference metadata counts more than
    /// 52 frames adds an error to the error list; the limit itself, an unreadable count and other items
    /// pass, and the check never fails the build by its own result.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class AnimatedGifValidatorTests : IDisposable
    {
        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
        }

        [Fact]
        public void OnlyAPictureWithMoreFramesThanTheLimitIsReported()
        {
            ServiceContainerCF.Instance.Clear();
            var errors = new List<Tuple<string, bool>>();
            ServiceContainerCF.Instance.AddService(typeof(IErrorListService), new ServiceDouble<IErrorListService>()
                .On("AddNewCompilerError", args => { errors.Add(Tuple.Create((string)args[0], (bool)args[1])); return null; }).Service);

            var validatorType = typeof(DesignerProjectItemMetadata).Assembly.GetType("Peldevio.ApplicationFramework.Tools.AnimatedGif.AnimatedGifValidator", true);
            var itemName = (string)validatorType.Assembly.GetType("Peldevio.ApplicationFramework.Tools.AnimatedGif.AnimatedGifWidgetDesignerViewModel", true).GetField("DesignerItemName").GetValue(null);
            var framesKey = (string)validatorType.Assembly.GetType("Peldevio.ApplicationFramework.Tools.AnimatedGif.AnimatedImagePlayer", true).GetField("NumberOfFramesPropertyName").GetValue(null);
            Func<string, string, string, IDesignerProjectItemMetadata> item = (name, screen, frames) => new DesignerProjectItemMetadata
            {
                ItemName = name,
                ScreenName = screen,
                Details = new List<DesignerProjectItemMetadataDetail> { new DesignerProjectItemMetadataDetail(framesKey, frames) },
            };
            var items = new[] { item(itemName, "Big", "53"), item(itemName, "Limit", "52"), item(itemName, "Odd", "many"), item("ScreenObjects", "Other", "99") };
            var crossReference = new ServiceDouble<ICrossReferenceService>().On("GetReferences", args => items).Service;

            var validator = (IProjectValidator)Activator.CreateInstance(validatorType, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null,
                new object[] { new LazyWrapper<ICrossReferenceService>(() => crossReference) }, null);

            Assert.True(validator.Validate());
            var error = Assert.Single(errors);
            Assert.True(error.Item2);
        }
    }
}
