/*
 * Exposes one read-only flag that reports whether a strategy is encrypted.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IEncryptionStrategyBase
  {
    bool StrategyIsEncrypted { get; }
  }
}
