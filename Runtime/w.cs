/// <summary>
/// A partition as DiskPartitionCim reads it: its id and the disk drive it is on.
/// </summary>
internal sealed class w
{
  internal readonly string kne;

  internal readonly v knf;

  internal w( string kne, v knf )
  {
    this.kne = kne;
    this.knf = knf;
  }
}
