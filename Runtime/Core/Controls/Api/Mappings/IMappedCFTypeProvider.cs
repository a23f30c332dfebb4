/*
 * Exposes a single mapped CF type as a runtime Type.
 */
namespace Core.Controls.Api.Mappings
{
    using System;

public interface IMappedCFTypeProvider
{
    Type MappedCFType {get;}

}
}
