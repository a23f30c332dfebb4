/*
 * LINQ helpers that filter the direct children of a syntax node, or of a sequence of nodes, by
 * node type and optionally by exact name.
 */
using System.Collections.Generic;
using System.Linq;
using QWhale.Syntax;
using QWhale.Syntax.CodeCompletion;

namespace Peldevio.ApplicationFramework.Tools.Script.Editor
{
   internal static class SyntaxExtension
   {
      public static IEnumerable<ISyntaxNode> FindAllChildsByNodeType(this ISyntaxNode target, NetNodeType nodeType)
      {
         // A node without a child list yields an empty sequence instead of null.
         if (target.ChildList != null)
         {
            // The enum is cast to int to compare with the integer NodeType.
            return target.ChildList.Where(x => x.NodeType == (int)nodeType);
         }

         return new ISyntaxNode[] { };
      }

      public static IEnumerable<ISyntaxNode> FindAllChildsByName(this ISyntaxNode target, NetNodeType nodeType, string nodeName)
      {
         return target.FindAllChildsByNodeType(nodeType).Where(n => n.Name == nodeName);
      }

      public static IEnumerable<ISyntaxNode> FindAllChildsByNodeType(this IEnumerable<ISyntaxNode> target, NetNodeType nodeType)
      {
         // Flattens the matching children of every input node, keeping input order.
         return target.SelectMany(n => n.Childs.Where(c => c.NodeType == (int)nodeType));
      }

      public static IEnumerable<ISyntaxNode> FindAllChildsByName(this IEnumerable<ISyntaxNode> target, NetNodeType nodeType, string nodeName)
      {
         return target.FindAllChildsByNodeType(nodeType).Where(n => n.Name == nodeName);
      }
   }
}
