namespace MemoryManagment
{
    /// <summary>
    /// ObjectPoolWithReset calls Reset on an object it hands out again.
    /// </summary>
    public interface IResetable
    {
        void Reset();
    }
}
