using System;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.CommonCF.Utilities;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.CoreCF.ComponentModel;
using Peldevio.ApplicationFramework.Common.Attributes;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Logging;
using System.Drawing.Design;
using Core.Api.Platforms;
using Core.Api.Attributes;

namespace Peldevio.ApplicationFramework.Controls.Chart 
{
	/// <summary>
	/// All chart-types tagged with this attribute will support multiple series with indiviual color-sets.
	/// </summary>
	public class ChartTypeMulticolorSeriesAttribute : Attribute
	{
	}
}
