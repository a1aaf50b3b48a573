namespace PPPGen1
{
    /// <summary>
    /// Marks the blocks and the processor of processor 1.
    /// </summary>
    public interface IProcessor1
    {
    }
}
