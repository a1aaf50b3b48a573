namespace BridaRa
{
    /// <summary>
    /// A port that can name the module it belongs to and the module at the other end of its link.
    /// </summary>
    public interface IConnectivity
    {
        BaseModule FindParentBaseModule();
        BaseModule FindOppositeBaseModule();
    }
}
