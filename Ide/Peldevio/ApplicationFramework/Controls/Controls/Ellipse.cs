using System.Windows.Media;
using Peldevio.ApplicationFramework.Attributes.CloneStrategy;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Attributes;
using Core.Controls.Api;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
	/// <summary>
	/// HMI Control element representing an Ellipse Shape
	/// </summary>
	[ControlMetadata(typeof(Ellipse), DefaultWidth = 100, DefaultHeight = 60, DisplayName = "EllipseObject", GroupName = "ObjectsGalleryGroupNameShapes", FontIconUniCodeCharacter = "\uF2BC", Priority = 3, IsKeyPanelType = true)]
	[HelpID("objects.html#shapes-objects")]
	[MappedCFType(typeof(EllipseCF))]
    [ScriptAdapter(typeof(ColorElementAdapter))]
    public class Ellipse : PeldevioShape
	{
		/// <summary>
		/// Gets the defining geometry.
		/// </summary>
		/// <returns>The <see cref="Geometry"/> defining the shape of the Ellipse.</returns>
		protected override Geometry DefiningGeometry
		{
			get
			{
				// An empty area yields Geometry.Empty instead of an ellipse. Otherwise the ellipse
				// is inscribed in m_GeometryArea, so a 100x60 area gives radii of 50 and 30,
				// centred in that rectangle.
				return m_GeometryArea.IsEmpty ? Geometry.Empty : new EllipseGeometry(m_GeometryArea);
			}
		}
	}
}
