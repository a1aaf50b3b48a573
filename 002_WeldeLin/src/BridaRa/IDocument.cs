namespace BridaRa
{
    /// <summary>
    /// The schematic document as a processor sees it: the processor in charge and the placed objects.
    /// </summary>
    public interface IDocument
    {
        ProcBase ActiveProcessor { get; set; }
        Northwoods.Go.GoLayerCollectionObjectEnumerator GetObjects { get; }
    }
}
