/*
 * Sets up the audit trail tool in the IDE. Registering services adds an IDE audit trail service
 * and queues an audit extender provider type for when the extender provider type service is lazily
 * created. The class is also exported through MEF as a runtime tool provider.
 */
namespace Peldevio.ApplicationFramework.Tools.AuditTrail
{
   using System;
   using System.Collections.Generic;
   using System.ComponentModel.Composition;
   using System.Runtime.CompilerServices;

   using Core.Api.DI;
   using Core.Api.RuntimeControl;
   using Core.Api.Tools;
   using Core.Component.Engine.Design;
   using Interfaces;

   using Peldevio.ApplicationFramework.Common.Tools;
   using Peldevio.ApplicationFramework.Tools.ProjectManager;


   [PeldevioTool]
   [DependentUpon(typeof(ProjectManager))]
   [Export(typeof(IRuntimeToolProvider))]
   public class AuditTrailToolIde : ToolBaseIde, IRuntimeToolProvider
   {
      protected override void RegisterServices()
      {
         // Base registrations run first, then the tool's name and own services.
         base.RegisterServices();

         this.Name = Constants.ToolName;

         // Register IDE services.
         this.RegisterService<IAuditTrailService>(new AuditTrailServiceIde());

         // Initiate all type providers.
         ToolBase.InterceptLazyServiceCreated<Core.Component.Engine.Design.IExtenderProviderTypeService>(a => a.AddExtenderProviderType(typeof(AuditTrailExtenderProvider)));
      }

      public IEnumerable<Type> RuntimeTools
      {
         get
         {
            // Exactly one runtime tool type is yielded.
            yield return typeof(UserChangedAuditTrailToolCF);
         }
      }
   }
}
