/*
 * A WPF ResourceDictionary that also carries a settable System.Type, exposed through its Feature
 * property.
 */
namespace Peldevio.ApplicationFramework.Common.Security.Feature
{
    using System;

    public class FeatureResourceDictionary : System.Windows.ResourceDictionary
    {
        private System.Type feature;

        public System.Type Feature
        {
            get { return feature; }
            set { feature = value; }
       }
   }
}
