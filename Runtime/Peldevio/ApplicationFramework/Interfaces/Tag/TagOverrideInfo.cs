/*
 * Pairs a tag name with an array of ControllerAddress, kept by reference, so the elements of that
 * array stay changeable.
 */
namespace Peldevio.ApplicationFramework.Interfaces.Tag
{
    public sealed class TagOverrideInfo
    {
        public string Tag  { get; private set; }
        public ControllerAddress[] Addresses { get; private set; }

        public TagOverrideInfo(string tag, ControllerAddress[] addresses)
        {
            this.Tag = tag;
            Addresses = addresses;
        }
    }
}
