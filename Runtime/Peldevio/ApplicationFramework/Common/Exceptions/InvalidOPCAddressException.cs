using System;

namespace Peldevio.ApplicationFramework.Common.Exceptions
{
   /// <summary>
   /// Used to indicate that a supplied OPC address is invalid in some way.
   /// </summary>
   public class InvalidOPCAddressException : Exception
   {
      private string m_Invalid;
      private string m_Controller;

      /// <summary>
      /// Gets the invalid address string.
      /// </summary>
      /// <value>The invalid address string.</value>
      public string InvalidAddress
      {
         get { return m_Invalid; }
         private set { m_Invalid = value; }
      }

      /// <summary>
      /// Gets the device name the invalid string was sent to.
      /// </summary>
      /// <value>The name of the controller.</value>
      public string Controller
      {
         get { return m_Controller; }
         private set { m_Controller = value; }  
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="InvalidOPCAddressException"/> class.
      /// </summary>
      /// <param name="invalidAdress">The invalid adress.</param>
      /// <param name="controllerName">Name of the controller.</param>
      public InvalidOPCAddressException(string invalidAdress, string controllerName)
          : base("The item does not appear to exist on the configured controller.")
      {
         InvalidAddress = invalidAdress;
         Controller = controllerName;
      }
   }
}
