/*
 * A rectangle as four int edges, in left, top, right, bottom order.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public struct SimpleRect
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
