namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    /// <summary>
    /// Values of the tags' synch-id register: NoValue marks a tag without an id (the build check,
    /// AllTagsHaveUniqueSynchIdProjectValidator, reports id 0 as missing; ids are handed out from 1).
    /// </summary>
    public enum UShortRegister : ushort
    {
        NoValue = 0,
    }
}
