/*
 * Wraps a subclass's build and publish steps so that a CompilerException becomes an ordinary
 * result, returning the result it carries instead of rethrowing. A build always ends by having the
 * encryption service decrypt the project and delete the deploy directory for the given name;
 * publish does neither. Subclasses store the executable path, which GetExecutablePath hands back
 * unchanged.
 */
namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Implementations
{
   using System.Threading;
   using System.Threading.Tasks;
   using Core.Api.Utilities;
   using Peldevio.ApplicationFramework.Interfaces.Build;
   using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions;

   internal abstract class BaseBuilder : IBuilder
   {
      /// <summary>
      /// Stays null until a subclass assigns it.
      /// </summary>
      protected string _ExecutablePath;
      protected CancellationToken _Token;
      private readonly ILazy<IBuildEncryptionService> _BuildEncryptionService;

      protected BaseBuilder(ILazy<IBuildEncryptionService> buildEncryptionService)
      {
         _BuildEncryptionService = buildEncryptionService;
      }

      async Task<ICompilerResultsContainer> IBuilder.BuildAsync(string directory, string name)
      {
         ICompilerResultsContainer results;

         try
         {
            results = await BuildAsync(directory);
         }
         catch (CompilerException compilerException)
         {
            results = compilerException.CompilerResult;
         }
         finally
         {
            // In finally, so cleanup also runs when a non-compiler exception escapes; that
            // exception still propagates afterwards.
            _BuildEncryptionService.Value.DecryptProject();
            _BuildEncryptionService.Value.DeleteDeployDirectory(name);
         }

         return results;
      }

      async Task<ICompilerResultsContainer> IBuilder.PublishAsync(string directory, string name)
      {
         ICompilerResultsContainer results;

         try
         {
            // Only CompilerException is converted here; other exceptions reach the caller.
            results = await PublishAsync(directory, name);
         }
         catch (CompilerException compilerException)
         {
            results = compilerException.CompilerResult;
         }

         return results;
      }

      string IBuilder.GetExecutablePath()
      {
         return _ExecutablePath;
      }

      protected abstract Task<ICompilerResultsContainer> BuildAsync(string directory);

      protected abstract Task<ICompilerResultsContainer> PublishAsync(string directory, string name);
   }
}
