/*
 * Attribute usable on any target that holds one boolean, fixed at construction and read back
 * through SupportsSaveVariation.
 */
namespace Core.Controls.Api.Variations {
    
using System;

[AttributeUsage(AttributeTargets.All)]
public sealed class SupportsSaveVariationAttribute : Attribute
{
	private  readonly bool m_SupportsSaveVariation;

    public SupportsSaveVariationAttribute(bool supportsSaveVariation)
	{
        m_SupportsSaveVariation = supportsSaveVariation;
	}

	public bool SupportsSaveVariation
	{
        get
        {
            return m_SupportsSaveVariation;
        }
	}
}

}
