/*
 * Exports, through MEF, a runtime tool provider that offers the license resolver tool only while
 * the current project target is CF; for any other target the list of tools is empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Core.Api.Platform;
using Core.Api.ProjectTarget;
using Core.Api.RuntimeControl;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.RuntimeControl;

namespace Peldevio.ApplicationFramework.Tools.License
{
	[Export(typeof(IRuntimeToolProvider))]
	internal sealed class LicenseResolverRuntimeToolProvider : IRuntimeToolProvider
	{
		private readonly ILazy<ITargetService> _target;

		public LicenseResolverRuntimeToolProvider()
		{
			_target = ServiceContainerCF.GetServiceLazy<ITargetService>();
		}

	    IEnumerable<Type> IRuntimeToolProvider.RuntimeTools
	    {
		    get 
		    { 
			    // The target is read on every enumeration rather than at construction, so a target
			    // change between calls changes the result; the lazy service is resolved on first
			    // enumeration.
			    if (_target.Value.CurrentTarget.Id != TargetPlatform.CF)
				    yield break;

			    yield return typeof(LicenseResolverTool);
		    }
	    }
	}
}
