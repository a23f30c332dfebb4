/*
 * Deserializes a ProjectVersionInfo from XML in the stream; a seekable stream is rewound first,
 * and any other stream is read from its current position.
 */
using System.IO;
using System.Xml.Serialization;
using Transfer.Validation.ProjectVersion;

internal sealed class ProjectVersionReader
{
    internal static ProjectVersionInfo ReadProjectVersionInfo(Stream stream)
    {
        if (stream.CanSeek && stream.Position != 0)
        {
            stream.Position = 0;
        }

        var serializer = new XmlSerializer(typeof(ProjectVersionInfo));
        return serializer.Deserialize(stream) as ProjectVersionInfo;
    }
}
