/*
 * Extends the international C# parser for script editing: it loads assemblies from file paths for
 * code completion, builds a ScriptRepository over its syntax tree, and removes script syntax trees
 * from the completion repository. BeginUpdate clears the exclusion list and EndUpdate runs Trim
 * before the base finishes, so trimming happens once per update batch. Trim unregisters and clears
 * each tree whose root name is a recorded script id not in the exclusion list, compared
 * case-insensitively.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using Core.Api.Utilities;
using log4net;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using QWhale.Syntax;
using QWhale.Syntax.CodeCompletion;

namespace Peldevio.ApplicationFramework.Tools.Script.Editor.Parsing
{
   public class PeldevioScriptingCsParser : InternationalCsParser
   {
      private static readonly ILog _log = LogManager.GetLogger(typeof(PeldevioScriptingCsParser));

      /// <summary>
      /// Last write time per script id; an id missing here counts as modified.
      /// </summary>
      private readonly Dictionary<string, DateTime> scriptLastModified;
      private readonly List<string> toDeleteScriptSyntaxTreeIds;
      private readonly ICSharpSerializationEncryptionStrategy csEncryption;
      private readonly IEnumerable<string> assembliesBlackListedFromParsing;
      /// <summary>
      /// Full names of assemblies already handled, so each is loaded at most once per parser.
      /// </summary>
      List<string> registeredAssemblies = new List<string>();

      public PeldevioScriptingCsParser()
         : this(new string[0], Core.Api.Service.ServiceContainerCF.GetServiceLazy<IEncryptionStrategyFactory>())
      {
      }

      public PeldevioScriptingCsParser(IEnumerable<string> assembliesBlackListedFromParsing, ILazy<IEncryptionStrategyFactory> csEncryptor)
      {
         Assert.IsNotNull(assembliesBlackListedFromParsing, nameof(assembliesBlackListedFromParsing));
         // The lazy factory is resolved here, so it must be available when the parser is built.
         csEncryption = csEncryptor.Value.GetEncryptionStrategy<ICSharpSerializationEncryptionStrategy>(true);
         scriptLastModified = new Dictionary<string, DateTime>();
         toDeleteScriptSyntaxTreeIds = new List<string>();
         this.assembliesBlackListedFromParsing = assembliesBlackListedFromParsing;
      }

      protected override IReflectionRepository InternalCreateRepository()
      {
         return new ScriptRepository(this.CaseSensitive, this.SyntaxTree);
      }

      public override int BeginUpdate()
      {
         toDeleteScriptSyntaxTreeIds.Clear();

         return base.BeginUpdate();
      }

      public override int EndUpdate()
      {
         Trim();
         return base.EndUpdate();
      }

      public void RegisterAssembly(string filePath)
      {
         if (!File.Exists(filePath))
         {
            return;
         }

         // Reads the assembly identity without loading it; the blacklist is matched on the simple
         // name, duplicates on the full name.
         var Assembly = AssemblyName.GetAssemblyName(filePath);
         if (assembliesBlackListedFromParsing.Contains(Assembly.Name))
         {
            return;
         }

         if (registeredAssemblies.Contains(Assembly.FullName))
         {
            return;
         }

         // Recorded before loading, so a later call for the same assembly returns early even if
         // this load throws.
         registeredAssemblies.Add(Assembly.FullName);

         var lib = System.Reflection.Assembly.Load(Assembly);
         if (lib == null)
         {
            return;
         }

         base.RegisterAssembly(lib);

         _log.Debug($"{filePath} registrated as {lib}");
      }

      private bool IsScriptModified(string id, string scriptFilePath)
      {
         if (scriptLastModified.TryGetValue(id, out var lastWriteTime))
         {
            // A known id counts as modified only when the time read through the encryption
            // strategy is later than the stored one.
            return csEncryption.GetScriptLastWriteTime(scriptFilePath) > lastWriteTime;
         }

         return true;
      }

      private bool CompletionContainsId(string id)
      {
         // True when the id has no recorded time.
         return !scriptLastModified.ContainsKey(id);
      }

      [SuppressMessage("Code.MemberAccess", "PELDEVIO_C001:Simple Member Access", Justification = "QWhaleEditor")]
      private void Trim()
      {
         foreach (var scriptSyntaxTreeName in scriptLastModified.Keys.Except(toDeleteScriptSyntaxTreeIds, StringComparer.CurrentCultureIgnoreCase))
         {
            // SingleOrDefault throws if more than one registered tree has this root name; when
            // none matches, nothing is removed.
            ISyntaxTree syntaxTree = this.CompletionRepository.SyntaxTrees
               .SingleOrDefault(x => x.Root.Name == scriptSyntaxTreeName);

            if (syntaxTree != null)
            {
               this.CompletionRepository.UnregisterSyntaxTree(syntaxTree);
               syntaxTree.Clear();
            }
         }
      }

      protected override void Dispose(bool disposing)
      {
         base.Dispose(disposing);

         // Trim runs only on explicit disposal, not when disposing is false.
         if (disposing)
         {
            Trim();
         }
      }
   }
}
