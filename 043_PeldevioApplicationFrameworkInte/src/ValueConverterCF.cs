namespace Peldevio.ApplicationFramework.Interfaces
{
}
