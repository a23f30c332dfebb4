/*
 * Registers serializer types with DotNetRemoting's fast serializer list, at most once per type for
 * the whole process, by keeping a static list of the types already handed over.
 */
namespace Peldevio.ApplicationFramework.Tools.Alarm.Remoting
{
    using log4net;
    using System;
    using System.Collections.Generic;

    public class SerializationManager
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(SerializationManager));
        /// <summary>
        /// Created on first access by RegisteredSerializers and shared by every
        /// SerializationManager instance.
        /// </summary>
        private static List<Type> registeredSerializers;

        public static List<Type> RegisteredSerializers
        {
            get
            {
                if (registeredSerializers == null)
                {
                    registeredSerializers = new List<Type>();
                }
                return registeredSerializers;
            }
        }

        public void RegisterSerializer<T>()
        {
            Type registerSerializerType = typeof(T);

            Log.DebugFormat("Installing serializer {0}", registerSerializerType.FullName);

            // A repeated call for the same T still logs the first message, but it returns before
            // the library is called a second time.
            if (RegisteredSerializers.Contains(registerSerializerType))
            {
                return;
            }

            // The library call comes before the type is recorded, so if it throws, the type stays
            // out of the list and a later call tries again.
            DotNetRemoting.BaseCommunication.AddFastSerializerType(registerSerializerType);
            RegisteredSerializers.Add(registerSerializerType);
            Log.DebugFormat("COMPLETED Installing serializer {0}", registerSerializerType.FullName);
        }
    }
}
