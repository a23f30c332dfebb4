// Stands in for the wrapper that decodes the hidden-value streams: nothing is decoded, it hands back the stream it is given.
internal static class StreamWrapper
{
    internal static System.IO.Stream bvu(System.IO.Stream stream)
    {
        return stream;
    }
}
