/*
 * During a build, writes the project's validation rules as a JSON file into the install folder.
 * The rules provider is created for the project name from the name service, then the JSON
 * serializer turns it into text, which is written to a file under the output path.
 */
using System.IO;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using X3Transfer.Validation.Rules;
using X3Transfer.Validation.Rules.Abstractions;
using X3Transfer.Validation.Rules.Serialization;

namespace Peldevio.ApplicationFramework.Tools.AppData
{
	[Core.Api.DI.PeldevioToolAttribute]
	internal class AppDataToolIde : ToolBaseIde
	{
		protected override string[] GetBuildFiles(string installPath, string buildPath, TargetPlatform targetPlatform)
		{
			SerializeRulesToJson(installPath);

			// Returns an empty array, so this tool lists no build files; the JSON file is written
			// as a side effect.
			return [];
		}

		private void SerializeRulesToJson(string outputPath)
		{
			var validationRulesProvider = new ValidationRulesProvider(GetService<INameService>()
				.GetProjectName());

			IValidationRulesSerializer serializer = new ValidationRulesJsonSerializer();
			ValidationRulesSerializationResult serializationResult = serializer.Serialize(validationRulesProvider);

			File.WriteAllText(Path.Combine(outputPath, dgk.aair(114758)), serializationResult.JsonContent);
		}
	}
}
