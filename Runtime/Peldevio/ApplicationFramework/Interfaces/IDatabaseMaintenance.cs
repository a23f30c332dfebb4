/*
 * Maintenance operations on a database; Backup takes a target file name.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IDatabaseMaintenance
    {
        void Compress();
        bool Verify();
        void Repair();
        void Backup(string Filename);
        void Clean();
    }
}
