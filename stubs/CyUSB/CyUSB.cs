// Stand-in for the CyUSB USB driver library: a simulated USB bridge board (VID 0x0456,
// PID 0x7021) that answers the vendor control requests of the project's USB layer with an
// in-memory register file. Written from the project's calls only.
using System;
using System.Collections.Generic;

namespace CyUSB
{
    public delegate void App_PnP_Callback(IntPtr pnpEvent, IntPtr hRemovedDevice);

    public static class CyConst
    {
        public const byte DEVICES_CYUSB = 0x01;
        public static IntPtr DBT_DEVICEARRIVAL = new IntPtr(0x8000);
        public static IntPtr DBT_DEVICEREMOVECOMPLETE = new IntPtr(0x8004);
    }

    /// <summary>
    /// The simulated board. Its register file holds one byte per register address. A test plugs
    /// and unplugs it through the same plug-and-play notifications a real board gives.
    /// </summary>
    public static class SimulatedBoard
    {
        private static bool _connected = true;
        internal static readonly List<USBDeviceList> Lists = new List<USBDeviceList>();

        /// <summary>The register file: address to byte.</summary>
        public static readonly Dictionary<int, byte> Registers = new Dictionary<int, byte>();

        /// <summary>The register address bytes leading an I2C write, as the chip on the board uses.</summary>
        public static int I2CAddressBytes = 2;

        /// <summary>The requests received, as "code:value:index:length".</summary>
        public static readonly List<string> Requests = new List<string>();

        public static bool Connected
        {
            get { return _connected; }
            set
            {
                if (_connected == value) return;
                _connected = value;
                foreach (USBDeviceList list in Lists.ToArray())
                    list.Notify(value ? CyConst.DBT_DEVICEARRIVAL : CyConst.DBT_DEVICEREMOVECOMPLETE);
            }
        }

        public static byte[] Read(int address, int count)
        {
            byte[] data = new byte[count];
            for (int i = 0; i < count; i++)
            {
                byte b;
                Registers.TryGetValue(address + i, out b);
                data[i] = b;
            }
            return data;
        }
    }

    public class USBDevice
    {
    }

    public class CyUSBDevice : USBDevice
    {
        private readonly CyControlEndPoint _ctrl = new CyControlEndPoint();

        public CyControlEndPoint ControlEndPt { get { return _ctrl; } }

        public bool Reset()
        {
            return SimulatedBoard.Connected;
        }
    }

    public class USBDeviceList : IDisposable
    {
        private readonly App_PnP_Callback _callback;
        private CyUSBDevice _board;

        public USBDeviceList(byte deviceMask, App_PnP_Callback callback)
        {
            _callback = callback;
            if (SimulatedBoard.Connected) _board = new CyUSBDevice();
            SimulatedBoard.Lists.Add(this);
        }

        public int Count { get { return _board == null ? 0 : 1; } }

        public USBDevice this[int VID, int PID]
        {
            get { return VID == 0x0456 && PID == 0x7021 ? _board : null; }
        }

        public void Remove(IntPtr hDevice)
        {
            _board = null;
        }

        public USBDevice Add()
        {
            if (SimulatedBoard.Connected && _board == null) _board = new CyUSBDevice();
            return _board;
        }

        internal void Notify(IntPtr pnpEvent)
        {
            if (_callback != null) _callback(pnpEvent, IntPtr.Zero);
        }

        public void Dispose()
        {
            SimulatedBoard.Lists.Remove(this);
        }
    }

    /// <summary>
    /// The board's control endpoint. 0xB2 writes the payload to the register file, 0xB3 sets the
    /// read pointer, 0xB4 reads from it, 0xB5 and 0xB6 answer status 1 (success), 0xB7 to 0xBA are
    /// accepted. The low byte of Index is the format: 0 I2C (the register address leads the
    /// payload), 1 SPI (one address byte leads it), 2 and 3 (the register address is in Value).
    /// </summary>
    public class CyControlEndPoint
    {
        private int _pointer;

        public byte Target { get; set; }
        public byte ReqType { get; set; }
        public byte ReqCode { get; set; }
        public ushort Value { get; set; }
        public ushort Index { get; set; }

        public bool Write(ref byte[] buf, ref int len)
        {
            if (!SimulatedBoard.Connected) return false;
            SimulatedBoard.Requests.Add(string.Format("{0:X2}:{1}:{2:X}:{3}", ReqCode, Value, Index, len));
            switch (ReqCode)
            {
                case 0xB2:
                    int format = Index & 0xFF;
                    int lead = format == 0 ? SimulatedBoard.I2CAddressBytes : format == 1 ? 1 : 0;
                    int address = lead == 0 ? Value : BigEndian(buf, 0, Math.Min(lead, len));
                    for (int i = lead; i < len; i++)
                        SimulatedBoard.Registers[address + i - lead] = buf[i];
                    return true;
                case 0xB3:
                    _pointer = BigEndian(buf, 0, len);
                    return true;
                case 0xB7:
                case 0xB8:
                case 0xB9:
                case 0xBA:
                    return true;
                default:
                    return false;
            }
        }

        public bool Read(ref byte[] buf, ref int len)
        {
            if (!SimulatedBoard.Connected) return false;
            switch (ReqCode)
            {
                case 0xB4:
                    byte[] data = SimulatedBoard.Read(_pointer, len);
                    Array.Copy(data, buf, len);
                    return true;
                case 0xB5:
                case 0xB6:
                    buf[0] = 0x01;
                    return true;
                default:
                    return false;
            }
        }

        public bool Abort()
        {
            return true;
        }

        public bool Reset()
        {
            return true;
        }

        private static int BigEndian(byte[] buf, int offset, int count)
        {
            int v = 0;
            for (int i = 0; i < count; i++) v = (v << 8) | buf[offset + i];
            return v;
        }
    }
}
