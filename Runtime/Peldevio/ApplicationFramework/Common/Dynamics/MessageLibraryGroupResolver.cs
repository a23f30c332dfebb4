/*
 * Finds a message group by name in the message library that the global reference service holds
 * under the key "SelectedData".
 */
namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    using System;
    using System.Linq;

    using Core.Api.GlobalReference;
    using Core.Api.Service;

    using Interfaces;

    public class MessageLibraryGroupResolver
    {
        // ****************************************************************************
        private static IMessageLibrary GetMessageLibrary()
        {
            var globalReferenceService = ServiceContainerCF.GetService<IGlobalReferenceService>();

            return globalReferenceService.GetObject<IMessageLibrary>("SelectedData");
        }

        public virtual IMessageGroup GetGroup(String groupName)
        {
            // A null or empty name returns null before any service is queried.
            if (String.IsNullOrEmpty(groupName))
            {
                return null;
            }

            var messageLibrary = GetMessageLibrary();
            if (messageLibrary == null)
            {
                return null;
            }

            // The first group whose Name matches exactly, with letter case counted, is returned;
            // when none matches, the result is null.
            return messageLibrary.Groups.FirstOrDefault(group => group.Name == groupName);
        }

        // ****************************************************************************
    }
}
