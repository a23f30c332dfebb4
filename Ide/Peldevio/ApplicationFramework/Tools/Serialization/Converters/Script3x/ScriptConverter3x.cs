/*
 * Adapts a ScriptConverter to the project-converter interface: the constructor builds one with a
 * single change set and a "Script version 3.x" label, and Convert passes each context straight to
 * it.
 */
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters.Generation;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters.Script.ScriptChanges;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.Script3x
{
    internal sealed class ScriptConverter3x : IProjectConverter
    {
        /// <summary>
        /// Created once per instance and reused for every Convert call.
        /// </summary>
        private readonly ScriptConverter _scriptConverter;

        public ScriptConverter3x()
        {
            _scriptConverter = new ScriptConverter(new[] { ScriptChangesResources._120_to_130 }, "Script version 3.x");
        }

        /// <summary>
        /// See <see cref="IProjectConverter.Convert(ProjectConversionContext)" />.
        /// </summary>
        public void Convert(ProjectConversionContext context)
        {
            _scriptConverter.Convert(context);
        }
    }
}
