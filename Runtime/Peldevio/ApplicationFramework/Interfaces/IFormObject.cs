/*
 * Finds the top-most object under a point, hit-tests an object at a point, and finds an object's
 * main parent.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IFormObject
  {
    object GetTopMostObjectUnderMouse(System.Drawing.Point point);

    bool HitTest(object formObject, System.Drawing.Point point);

    object GetMainParentObject(object obj);
  }
}
