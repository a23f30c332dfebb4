/*
 * Index register with a short index number, a name and a data connection.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IIndexRegister
  {
    short IndexNumber { get; set; }
    string Name { get; set; }
    string DataConnection { get; set; }
  }
}
