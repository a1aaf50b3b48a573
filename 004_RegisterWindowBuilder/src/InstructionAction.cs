/*
 * Holds one sequencer step and runs it when asked: ExecuteAction switches on an instruction string
 * to send a write, sleep, poll a lock bit or do nothing. A write joins a two-byte address with the
 * data bytes and passes them to WriteData on the WelriRio singleton, over I2C with a two-byte
 * register address size. Each constructor sets only the fields its step kind needs.
 */
using System;
using System.Threading;
using System.Windows.Forms;
namespace RegisterWindowBuilder
{
    /// <summary>
    /// Class to deal with the instructions that are constructed for a sequencer.
    /// </summary>
    class InstructionAction
    {
        private string instruction;
        private int length;
        private byte[] data;
        private byte[] addr;
        /// <summary>
        /// Chip address for every write; WriteData sends it as 112 &gt;&gt; 1 = 56 unless bitshift
        /// is on.
        /// </summary>
        private int ICaddress = 112;
        /// <summary>
        /// Sleep time in milliseconds for the delay case; stays 0 unless the delay constructor set
        /// it.
        /// </summary>
        private int delayamt;

        // Property to set/get an instruction
        public string Instruction
        {
            get { return instruction; }
            set { instruction = value; }
        }

        // Blank Constructor
        public InstructionAction()
        {

        }

        public InstructionAction(string typeofinstruction)
        {
            instruction = typeofinstruction;
        }

        /// <summary>
        /// Constructor for the write operations.
        /// </summary>
        public InstructionAction(string typeofinstruction, byte[] sentdata, byte[] sentaddr, int sentlength)
        {
            instruction = typeofinstruction;
            data = sentdata;
            addr = sentaddr;
            length = sentlength;

        }


        // Constructor for a delay operation, enter a time in ms.
        public InstructionAction(string typeofinstruction, int delms)
        {
            instruction = typeofinstruction;
            delayamt = delms;
        }

        /// <summary>
        /// Method to carry out the operation of the instruction.
        /// </summary>
        /// <param name="instr">the type of instruction for the action.</param>
        public void ExecuteAction(string instr)
        {


            // Switches on the argument, not on the stored instruction field, so the caller picks
            // which case runs.
            switch (instr)
            {
                // Needs addr and data from the write constructor; if either is null,
                // FormatForWrite throws NullReferenceException.
                case "writeX":
                    FormatForWrite(addr, data, length);
                    break;
                case "delay":
                    Thread.Sleep(delayamt);
                    break;
                case "pllwait":
                    PllWait();
                    break;
                case "writeSingle":
                    FormatForWrite(addr, data, length);
                    break;
                case "end":
                    break;
                case "nop":
                    break;
                default:
                    // Unknown strings show a message box and send nothing.
                    MessageBox.Show("Invalid Instruction");
                    break;
            }
        }
        private void FormatForWrite(byte[] addr, byte[] data, int length)
        {
            // addr must hold at least two bytes; e.g. addr {0x40,0x02} with data {0xAA,0xBB} gives
            // buf {0x40,0x02,0xAA,0xBB}.
            byte[] buf = new byte[(addr.Length) + (data.Length)];
            buf[0] = addr[0];
            buf[1] = addr[1];
            int count = 2;
            foreach (byte data_tmp in data)
            {
                buf[count] = data_tmp;
                count++;
            }


            int writelength = buf.Length;
            // actuallength (4 - 2 = 2 in that example) is passed as regByteLen, which WriteData
            // uses only when it splits writes above 4096 bytes.
            int actuallength = writelength - 2;
            Analog.WelriRio.WelriRio.USBi.WriteData(ref buf, writelength, actuallength, ICaddress, Analog.WelriRio.WelriRio.CommsFormat.I2C, 2);
        }
        private void PllWait()
        {
            DateTime t = System.DateTime.Now;
            TimeSpan s = new TimeSpan(0, 0, 5);
            bool synclock = false;
            byte[] values = new byte[6];
            byte[] address = new byte[2];
            address[0] = 0x40;
            address[1] = 0x2;
            byte lockbit = 0x2;
            // Repeats until bit 0x2 of values[5] is set or five seconds of wall-clock time pass;
            // it returns without throwing in both cases.
            while (!synclock)
            {
                if (System.DateTime.Now - t > s)
                {
                    MessageBox.Show("TimeOut operation, pll did not lock");
                    return;
                }

                ReadBack(values, 6, address, 6);
                byte read = values[5];
                int locked = (lockbit & read);
                if (locked == 2)
                {
                    synclock = true;
                }
                else
                {
                    synclock = false;

                }
            }

        }

        private void ReadBack(byte[] databuf, int length, byte[] address, int regbytelen)
        {
        }

    }
}
