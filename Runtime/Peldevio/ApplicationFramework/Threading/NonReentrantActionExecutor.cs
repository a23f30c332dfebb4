using System;
using Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.Threading
{
   /// <summary>
   /// This class can be used for critical regions such as timer events, when you need to prevent reentrance.
   /// All calls to this class are thread safe. The actions given to this class will not be executed during lock.
   /// This class will deny reentrant calls to its Invoke() method. Usually this class can be static.
   /// </summary>
   public class NonReentrantActionExecutor
   {
      public NonReentrantActionExecutor(Action nonReentrantAction)
      {
         gate = new NonReentrantGate<object>(p => nonReentrantAction());
      }

      /// <summary>
      /// Invokes the action which was given to the constructor of this class.
      /// </summary>
      /// <returns>True, if the action gets invoked. False, if the action did not get invoked (in fact, if there is a recursive
      /// or concurrent call).</returns>
      public bool Invoke()
      {
         return gate.Invoke(null);
      }

      private readonly NonReentrantGate<object> gate;
   }

   /// <summary>
   /// This class can be used for critical regions such as timer events, when you need to prevent reentrance.
   /// All calls to this class are thread safe. The actions given to this class will not be executed during lock.
   /// This class will deny reentrant calls to its Invoke() method. Usually this class can be static.
   /// </summary>
   public class NonReentrantActionExecutor<T>
   {
      public NonReentrantActionExecutor(Action<T> nonReentrantAction)
      {
         gate2 = new NonReentrantGate<T>( nonReentrantAction );
      }

       /// <summary>
      /// Invokes the action which was given to the constructor of this class.
      /// </summary>
      /// <returns>True, if the action gets invoked. False, if the action did not get invoked (in fact, if there is a recursive
      /// or concurrent call).</returns>
      public bool Invoke(T arg)
      {
         return gate2.Invoke(arg);
      }

      private readonly NonReentrantGate<T> gate2;
   }
}

internal class NonReentrantGate<T>
{
   public NonReentrantGate(Action<T> nonReentrantAction)
   {
      Assert.IsNotNull(nonReentrantAction, "The action must not be null, because the class would be useless in this case.");
      m_NonReentrantAction = nonReentrantAction;
   }


   /// <summary>
   /// Returns true, if the invocation gets performed.
   /// </summary>
   /// <returns></returns>
   public bool Invoke(T arg)
   {
      lock (m_Lock)
      {
         if (m_ExecutionInProgress)
            return false;

         m_ExecutionInProgress = true;
      }

      try
      {
         m_NonReentrantAction(arg);
      }
      finally
      {
         m_ExecutionInProgress = false;
      }
            
      return true;
   }

   private readonly Action<T> m_NonReentrantAction;
   private bool m_ExecutionInProgress;
   private readonly object m_Lock = new object();
}
