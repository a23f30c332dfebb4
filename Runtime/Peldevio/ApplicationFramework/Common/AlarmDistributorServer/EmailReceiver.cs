using System;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Common.AlarmDistributorServer
{
    /// <summary>
    /// The class EmailReceiver.
    /// </summary>
    public class EmailReceiver : ContactReceiver
    {
        /// <summary>
        /// The receiver's type text: the type name alone, as for the other receivers.
        /// </summary>
        private const string Name_of_Receiver_with_Type_Format = "{0}";

        /// <summary>
        /// Gets a System.String that means the receiver type is email.
        /// </summary>
        public override string GetReceiverTypeText
        {
            get 
            {
                string emailString = TextsCF.Email;
                return string.Format(Name_of_Receiver_with_Type_Format, emailString);
            }
        }
    }
}
