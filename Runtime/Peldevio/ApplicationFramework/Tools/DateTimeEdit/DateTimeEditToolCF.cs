/*
 * Registers a DateTimeServiceCF instance as the tool's IDateTimeEditService during
 * RegisterServices, after the base registrations have run, and gives the tool its display name in
 * the constructor.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.DateTimeEdit
{
    /// <summary>
    /// runtime tool for showing the DateTimeEdit dialog
    /// </summary>
   public class DateTimeEditToolCF : ToolBase
    {
        public DateTimeEditToolCF()
         :base() 
        {
            this.Name = "DateTime Editor";
        }

        protected override void RegisterServices()
        {
         base.RegisterServices();

         RegisterService<IDateTimeEditService>(new DateTimeServiceCF());
        }        
        
    }
}
