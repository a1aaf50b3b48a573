namespace PPPGen1
{
    /// <summary>
    /// The controller entry of the toolbox: a note on the schematic, which can be dropped any
    /// number of times and is saved as a comment. It is not a module, so the processor's module
    /// list does not hold it.
    /// </summary>
    public class Controller : BridaRa.Comment
    {
        public Controller()
        {
            Text = "Controller";
        }
    }
}
