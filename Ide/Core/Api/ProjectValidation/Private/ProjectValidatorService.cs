/*
 * A MEF-exported service that gathers the imported project validators, plus any added later
 * through AddValidator, and runs them together; Validate reports false if any one of them fails.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Core.Utilities.Assertion;

namespace Core.Api.ProjectValidation.Private
{
	[Export(typeof(IProjectValidatorService))]
	internal sealed class ProjectValidatorService : IProjectValidatorService
	{
		private readonly List<IProjectValidator> m_Validators;

		[ImportingConstructor]
		public ProjectValidatorService([ImportMany] IEnumerable<IProjectValidator> validators)
		{
			Assert.IsNotNull(validators, "The value cannot be null");
			m_Validators = new List<IProjectValidator>();
			// Routing imports through AddValidator applies the same null check to every validator.
			validators.Each(AddValidator);
		}

		public bool Validate()
		{
			bool result = true;
			// Every validator runs even after one fails; with no validators the result stays true.
			foreach (IProjectValidator validator in m_Validators)
			{
				if (!validator.Validate())
				{
					result = false;
				}
			}

			return result;
		}

		public void AddValidator(IProjectValidator projectValidator)
		{
			Assert.IsNotNull(projectValidator, "The value cannot be null");
			m_Validators.Add(projectValidator);
		}
	}
}
