/*
 * Meter adapter that binds MeterCFAdapterBase to MeterCF and adds no members of its own.
 */
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;


namespace Peldevio.ApplicationFramework.Controls.Script
{
	public class MeterCFAdapter : MeterCFAdapterBase<Peldevio.ApplicationFramework.Controls.Controls.MeterCF>
	{
    }
}
