namespace RegisterWindowBuilder
{
    // Encapsulate all the text fields necessary for one entry in a capture list.
    // Use CaptureType "Nop" for whitespace/hasn't been set yet

    public delegate void EnableCaptureHandler(bool bIsEnabled);


    /// <summary>
    /// This is implemented by whatever shows captured register traffic and errors.
    /// </summary>
    public interface ICaptureOutput
    {
        void AddOutputText(ref CaptureText captureText);
        void OutputError(string strError);
        void OutputOK();
        bool CaptureOutput
        {
            get;
            set;
        }
    }

    /// <summary>
    /// This holds all text fields of one capture-list entry. Nop marks blank entries or entries not
    /// yet set.
    /// </summary>
    public struct CaptureText
    {
        public enum CaptureType
        {
            Write,
            SafeLoad,
            Read,
            Nop,
            End,
            Delay,
            Wait,
            SingleWrite
        };

        public string mode;
        public string time;
        public string paramName;
        public string paramAddress;
        public string cellName;
        public string paramValue;
        public string paramData;
        public string numBytes;
        public CaptureType type;
    };
}
