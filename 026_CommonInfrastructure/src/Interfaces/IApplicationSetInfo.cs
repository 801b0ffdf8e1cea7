/*
 * Write side for one value: the mipl state version, as text.
 */
namespace Common.Infrastructure.Interfaces
{
    public interface IApplicationSetInfo
    {
        void SetMiplStateVersion(string miplStateVersion);
    }
}
