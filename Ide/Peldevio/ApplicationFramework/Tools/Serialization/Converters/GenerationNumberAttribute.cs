/*
 * Attribute that carries one integer generation number, set by the constructor and readable
 * through Generation.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters {
   using System;

   public class GenerationNumberAttribute : Attribute {
      public GenerationNumberAttribute(int generation) {
         this.generation = generation;
      }

      public int Generation {
         get { return this.generation; }
         private set { this.generation = value; }
      }

      int generation;
   }
}
