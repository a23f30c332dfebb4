/*
 * Holds a hardware input message and its parameter split into low and high words.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public struct HARDWAREINPUT
    {
        public uint uMsg;

        public ushort wParamL;

        public ushort wParamH;
    }
}
