namespace BridaRa
{
    /// <summary>
    /// Global simulation state. While a simulation runs, modules cannot be swapped.
    /// </summary>
    public static class BridaRaSimSettings
    {
        public static bool isActive;
    }
}
