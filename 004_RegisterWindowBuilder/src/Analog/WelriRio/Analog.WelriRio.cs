using System;
using CyUSB;

namespace Analog.WelriRio
{
    /// <summary>
    /// Interface class to the board through USB. 
    /// </summary>
    /// <remarks>
    /// This class is used to interact with the USB hardware. It implements 
    /// a singleton object through which the application can communicate
    /// directly to the board. USB controller CY73745
    /// </remarks>
    /// 
    /// <seealso cref="CyUSB"/>
    public sealed class WelriRio : IDisposable
    {
        /// <summary>
        /// The communication protocol over the USB
        /// </summary>
        /// <remarks>
        /// This enum specifies the possible communication protocols to be used with the USB board. 
        /// </remarks>
        public enum CommsFormat:ushort
        {
            /// <summary>
            /// The numeric value of the format becomes the low byte of the setup packet's wIndex,
            /// so the order of these members must stay fixed.
            /// </summary>
            I2C,
            SPI,
            SPI_L,
            SPI_M
        }

        /// <summary>
        /// An additional layer to smooth out the communication transactions.
        /// </summary>
        /// <remarks>
        /// To exchange data to the USB device the device internal I2C transaction has to be initiated. 
        /// The status of the transaction is passed back through this enum.
        /// </remarks>
        public enum TransferStatus
        {
            /// <summary>
            /// The firmware returns one of these codes as a single status byte. Any byte above
            /// Exception (0x05) is reported as Exception.
            /// </summary>
            None = 0x00,
            Success = 0x01,
            Writing = 0x02,
            Failed = 0x03,
            Error = 0x04,
            Exception = 0x05
        }

        /// <summary>
        /// Member field representing the singleton object
        /// </summary>
        /// 
        private static readonly WelriRio singletonInst = new WelriRio(); 

        // --- USB device communication command set
        //
        //
        /// <summary>
        /// The manufacturer ID for the board.
        /// </summary>
        private readonly int idVendor = 0x456;

        /// <summary>
        /// The USB device's ID
        /// </summary>
        private readonly int idProduct = 0x7021;

        // Defined to sync the actions on the firmware.
        private readonly byte CMD_WRITE       = 0xB2;
        private readonly byte CMD_WRITE_READ  = 0xB3;
        private readonly byte CMD_READ        = 0xB4;
        private readonly byte CMD_CHECK_WRITE = 0xB5;
        private readonly byte CMD_CHECK_READ  = 0xB6;
        private readonly byte CMD_RESET       = 0xB7;
        private readonly byte CMD_POWERBOARD  = 0xB8;
        private readonly byte CMD_LED         = 0xB9;
        private readonly byte CMD_RESET_TOGGLE = 0xBA;

        /// <summary>
        /// Field to check for the bit shift feature over the I2C
        /// </summary>
        private bool _bitshift = false; 

        /// <summary>
        /// Property to retrieve the singleton instance
        /// </summary>
        public static WelriRio USBi { 
            get
            {
                return singletonInst;
            }
        }

        /// <summary>
        /// Creates the singleton instance
        /// </summary>
        private WelriRio()
        {
           // The handler must exist before the device list is built, because the list takes it for
           // plug and play notifications.
           _evHandler      = new App_PnP_Callback(PnP_Event_Handler);
           _usbDevices     = new USBDeviceList(CyConst.DEVICES_CYUSB, _evHandler);    
            initDevice();
        }

        /// <summary>
        /// Creates the intial device.
        /// </summary>
        private void initDevice()
        { 
            // Only a device with this vendor and product ID counts. When there is none, _dauDevice
            // stays as it was, and the PnP handler clears it first on removal.
            if (0 < _usbDevices.Count)
            {
                _dauDevice = _usbDevices[idVendor, idProduct] as CyUSBDevice;
              

            }
            
            // The connected flag and the control endpoint are set together here. Every transfer
            // method checks them before using the endpoint.
            if (_dauDevice != null)
            {

                    _bIsDeviceConnected = true;
                    _ctrlEndPt = _dauDevice.ControlEndPt;

            }
            else
            {
                _bIsDeviceConnected = false;       
                _ctrlEndPt = null;
            }

        }

        /// <summary>
        /// True to enables the I2C redundent bit shifting during the I2C communication
        /// </summary>
        public bool bitshift
        {
            get
            {
                return(_bitshift);
            }

            set
            {
                _bitshift =value;
            }

        }
       
        /// <summary>
        /// Reset the USB port.
        /// </summary>
        /// <returns>True if the port was successfully reset</returns>
        public bool Reset()
        {
            if (_dauDevice == null ||_ctrlEndPt == null)
                return false;

            // Pending transfers are aborted and the endpoint is reset before the device reset, so
            // no half-done request is left on it.
            _ctrlEndPt.Abort();
            _ctrlEndPt.Reset();
            return _dauDevice.Reset();
        }

        /// <summary>
        /// Resets the USB device.
        /// </summary>
        /// <returns>True if the device was successfully reset.</returns>
        public bool ResetDevice()
        {
            if (_ctrlEndPt == null)
                return false;
            // ReqType 0x40 is a vendor request from host to device with a device recipient. The
            // command travels in ReqCode and Value alone, with no data stage.
            _ctrlEndPt.Target = 0;
            _ctrlEndPt.ReqType = 0x40;
            _ctrlEndPt.ReqCode = CMD_RESET;
            _ctrlEndPt.Value = (ushort)(0x0000);
            _ctrlEndPt.Index = 0x0000;
            int len = 0;
            byte[] buf = new byte[] {};
            return _ctrlEndPt.Write(ref buf, ref len);
        }
        /// <summary>
        /// Configure reset toggle operation for the USB device
        /// </summary>
        /// <param name="bEnabled">True to allow the reset toggle</param>
        /// <returns>True if the configuration was successful</returns>
        public bool ResetDeviceToggle(bool bEnabled)
        {
            if (_ctrlEndPt == null)
                return false;
            _ctrlEndPt.Target = 0;
            _ctrlEndPt.ReqType = 0x40;
            _ctrlEndPt.ReqCode = CMD_RESET_TOGGLE;
             // Value 1 enables the toggle and 0 disables it.
             if(bEnabled == true)
                _ctrlEndPt.Value = (ushort)1;
            else 
                _ctrlEndPt.Value = (ushort)0;

            _ctrlEndPt.Index = 0x0000;
            int len = 0;
            byte[] buf = new byte[] { };
            return _ctrlEndPt.Write(ref buf, ref len);
        }


        /// <summary>
        /// Sends CMD_POWERBOARD with Value 1 to power the board and 0 to remove power. Returns
        /// false when there is no control endpoint.
        /// </summary>
        public bool PowerBoard(bool bEnablePower)
        {
            if (_ctrlEndPt == null)
                return false;
            _ctrlEndPt.Target = 0;
            _ctrlEndPt.ReqType = 0x40;
            _ctrlEndPt.ReqCode = CMD_POWERBOARD;
            if(true == bEnablePower)
                _ctrlEndPt.Value = (ushort)(1);
            else
                _ctrlEndPt.Value = (ushort)(0);
            _ctrlEndPt.Index = 0x0000;
            int len = 0;
            byte[] buf = new byte[] { };
            return _ctrlEndPt.Write(ref buf, ref len);
        }


        /// <summary>
        /// Sends CMD_LED with Value 1 to turn the LED on and 0 to turn it off. Returns false when
        /// there is no control endpoint.
        /// </summary>
        public bool EnableLED(bool bEnable)
        {
            if (_ctrlEndPt == null)
                return false;
            _ctrlEndPt.Target = 0;
            _ctrlEndPt.ReqType = 0x40;
            _ctrlEndPt.ReqCode = CMD_LED;
            if (true == bEnable)
                _ctrlEndPt.Value = (ushort)(1);
            else
                _ctrlEndPt.Value = (ushort)(0);
            _ctrlEndPt.Index = 0x0000;
            int len = 0;
            byte[] buf = new byte[] { };
            return _ctrlEndPt.Write(ref buf, ref len);
        }

        /// <summary>
        /// Sets up the initial transfere for the SPI read operation
        /// </summary>
        /// <param name="buf">Vendor buffer used for read operation</param>
        /// <param name="len">The read transfer byte length</param>
        /// <param name="byteAddress">Device register address bytes</param>
        /// <param name="regByteLen">Device register byte length</param>
        /// <param name="chipAddress">The IC's address</param>
        /// <param name="format">The communications format selected</param>
        /// <returns>True if the read operation is successfull</returns>
        public bool SPIReadData(ref byte[] buf, int  len, ref byte[] byteAddress,int regByteLen, int chipAddress, CommsFormat format)
        {

            if (!_bIsDeviceConnected || _ctrlEndPt == null)
                return false;
            // buf must hold at least len bytes, because the whole read lands in it.
            if (buf.Length < len)
                return false;

            // USB buffer is 4096 bytes.number of read registers must be lower than the USB buffer amount.
            // this is necessary to perform the read operation correctly.  
            int USBBufferamt = 4096;
            if (len > USBBufferamt)
            {
               
                // A non-positive register length would divide by zero when the chunk size is
                // computed.
                if (regByteLen <= 0)
                    return false;
                // because the max number of bytes allowed for the USB is 4096, the number of registers to be read 
                // must first be calculated based on the modulus of the regBytelen, which specifies the amount of bytes of that register.
                // after calculating the number of registers it can read, it will split up the reads into individual read operations.
                USBBufferamt = (USBBufferamt / regByteLen) * regByteLen;


                ushort startreg = 0;
                // A single address byte gives an 8-bit start register. The loop below still writes
                // byteAddress[1], so the array must hold at least two bytes.
                if (byteAddress.Length < 2)
                {
                    startreg = (ushort)(byteAddress[0]);
                }
                else
                {
                    startreg = (ushort)((byteAddress[0] << 8) | (byteAddress[1]));
                }

                // Example: len 10000 with 4095-byte chunks gives 3 chunks of 4095, 4095 and 1810
                // bytes.
                int numloops = (int)Math.Ceiling((float)len / (float)USBBufferamt);
                byte[] dataset = new byte[USBBufferamt];
                int counter = 0;

                //split up the reads.
                for (int count = 0; count < numloops; count++)
                {
                    // The start register is written back big-endian into the caller's byteAddress,
                    // so the caller's array is changed.
                    byteAddress[0] = (byte)(startreg >> 8);
                    byteAddress[1] = (byte)(startreg & 0xFF);
                    int buflength = Math.Min(USBBufferamt, len - counter);
                    // Each chunk goes through the SPI path below.
                    if (!SPIReadData(ref dataset, buflength, ref byteAddress, regByteLen, chipAddress, format))
                        return false;
                    // transfer the data from the data set to the buffer


                    for (int regcount = 0; regcount < buflength; regcount++)
                    {
                        buf[counter + regcount] = dataset[regcount];


                    }

                    // The start register advances by registers, not bytes. With 4095 bytes and
                    // regByteLen 3, it moves forward by 1365.
                    startreg += (ushort)(buflength / regByteLen);
                    counter += buflength;
                    
                }
                return true;
                    
            }
            else
            {
                // OR with 0xFF00 and then AND with 0x1FF gives 0x100 | format. For example, SPI
                // (1) becomes 0x101.
                ushort nIndex = (ushort)format; // nIndex is the value for Setup Packet’s wIndex field.
                nIndex = (ushort)(nIndex | 0xFF00);
                nIndex = (ushort)(nIndex & 0x1FF);

                _ctrlEndPt.Target = 0;
                _ctrlEndPt.ReqType = 0x40;
                _ctrlEndPt.ReqCode = CMD_WRITE_READ;
                _ctrlEndPt.Value = (ushort)(chipAddress);
                _ctrlEndPt.Index = nIndex;
                int addlen = byteAddress.Length;
                // The register address is sent first. Its completion must be confirmed before the
                // read request, or the read may return stale data.
                bool bIsWrite = _ctrlEndPt.Write(ref byteAddress, ref addlen);
                if (!bIsWrite)
                    return false;

                if (!waitForSPIWrite(chipAddress))
                {
                    return false;
                }
                
                _ctrlEndPt.Target = 0;
                _ctrlEndPt.ReqType = 0x40;
                _ctrlEndPt.ReqCode = CMD_READ;
                _ctrlEndPt.Value = (ushort)(chipAddress);
                _ctrlEndPt.Index = nIndex;
                // The read fills buf in place, and len is passed by ref to the library.
                if(!_ctrlEndPt.Read(ref buf, ref len))
                    return false;
                // The read only counts once the firmware reports a Success status.
                return waitForSPIRead(chipAddress);
            }
        }



        /// <summary>
        /// Method to read data over the SPI
        /// </summary>
        /// <param name="buf">USB buffer used for sending the read command</param>
        /// <param name="len">The length of bytes to be read</param>
        /// <param name="byteAddress">The device's register address bytes</param>
        /// <param name="regByteLen">The length of the device's registers</param>
        /// <param name="chipAddress">Device's address</param>
        /// <param name="format">The communications format selected</param>
        /// <param name="RegAddSize">Device register address space</param>
        /// <returns>True if the read was successful over the SPI</returns>
        public bool ReadData(ref byte[] buf, int len, ref byte[] byteAddress,int regByteLen, int chipAddress, CommsFormat format, int RegAddSize)
        {

            if (!_bIsDeviceConnected || _ctrlEndPt == null)
                return false;

            if (buf.Length < len)
                return false;

            // writeaddr keeps only byteAddress[1], the low address byte. It is used for 1-byte
            // register addressing, and byteAddress must hold at least two bytes.
            byte[] writeaddr = new byte[byteAddress.Length - 1];
            writeaddr[0] = byteAddress[1];

            /* USB buffer is 4096 bytes.number of read register bytes must be lower than the USB buffer amount.
               this is necessary to perform the read operation correctly. */
            int USBBufferamt = 4096;
            if (len > USBBufferamt)
            {

                if (regByteLen <= 0)
                    return false;

                /* Only read the amount of registers based of the modulus of the buffer length and the register byte length.
                 * this will read up to the register that fits into the buffer with the correct bytes. splits the reads into 
                 * individual read operations.
                 */ 
                USBBufferamt = (USBBufferamt / regByteLen) * regByteLen;


                ushort startreg = 0;
                if (byteAddress.Length < 2)
                {
                    startreg = (ushort)(byteAddress[0]);
                }
                else
                {
                    startreg = (ushort)((byteAddress[0] << 8) | (byteAddress[1]));
                }

                int numloops = (int)Math.Ceiling((float)len / (float)USBBufferamt);

                byte[] dataset = new byte[USBBufferamt];
                int buffercount = 0;


                //split up the reads.
                for (int count = 0; count < numloops; count++)
                {
                    byteAddress[0] = (byte)(startreg >> 8);
                    byteAddress[1] = (byte)(startreg & 0xFF);
                    int buflength = Math.Min(USBBufferamt, len - buffercount);
                    if (!ReadData(ref dataset, buflength, ref byteAddress, regByteLen, chipAddress, format, 2))
                        return false;
                    // transfer the data from the data set to the buffer

                    for (int regcount = 0; regcount < buflength; regcount++)
                    {
                        buf[buffercount + regcount] = dataset[regcount];


                    }

                    startreg += (ushort)(buflength / regByteLen);
                    buffercount += buflength;


                }
                return true;

            }
            else
            {

                ushort nIndex = (ushort)format;
                nIndex = (ushort)(nIndex | 0xFF00);
                nIndex = (ushort)(nIndex & 0x1FF);

                _ctrlEndPt.Target = 0;
                _ctrlEndPt.ReqType = 0x40;
                _ctrlEndPt.ReqCode = CMD_WRITE_READ;
                // Without bitshift, the 8-bit chip address is shifted down to 7 bits. For example,
                // 0x70 becomes 0x38. The same rule is applied in the status polls.
                if (_bitshift == true)
                {
                    _ctrlEndPt.Value = (ushort)(chipAddress);
                }
                else
                {
                    _ctrlEndPt.Value = (ushort)((chipAddress) >> 1);
                }
                _ctrlEndPt.Index = nIndex;
                bool bIsWrite = false;

                // A register address space below 2 sends only the low address byte. Otherwise both
                // bytes are sent.
                if (RegAddSize < 2)
                {
                    int addresslength = writeaddr.Length;
                    bIsWrite = _ctrlEndPt.Write(ref writeaddr, ref addresslength);
                }

                else
                {
                    int addresslength = byteAddress.Length;
                    bIsWrite = _ctrlEndPt.Write(ref byteAddress, ref addresslength);
                }
                // check if a write operation was successful.
                if (!bIsWrite)
                    return false;

                // check if the write transfer has been successfully completed. this will be polled in the firmware.
                if (!waitForWrite(chipAddress))
                {
                    return false; // non successful write
                }

                _ctrlEndPt.Target = 0;
                _ctrlEndPt.ReqType = 0x40;
                _ctrlEndPt.ReqCode = CMD_READ;
                // The read request must use the same address form as the write above, or the
                // firmware targets a different device.
                if (_bitshift == true)
                {
                    _ctrlEndPt.Value = (ushort)(chipAddress);
                }
                else
                {
                    _ctrlEndPt.Value = (ushort)((chipAddress) >> 1);
                }
                _ctrlEndPt.Index = nIndex;
                if (!_ctrlEndPt.Read(ref buf, ref len))
                    return false;
                return waitForRead(chipAddress);
            }
        }
        /// <summary>
        /// Method to read data over the I2C
        /// </summary>
        /// <param name="buf">USB buffer used for sending the read command</param>
        /// <param name="len">The length of bytes to be read</param>
        /// <param name="byteAddress">The device's register address bytes</param>
        /// <param name="regByteLen">The length of the device's registers</param>
        /// <param name="chipAddress">Device's address</param>
        /// <param name="format">The communications format selected</param>
        /// <param name="ok">Legacy parameter</param>
        /// <returns>True if the read was successful over the I2C</returns>
        public bool ReadData(ref byte[] buf, int len, ref byte[] byteAddress, int regByteLen, int chipAddress, CommsFormat format, bool ok)
        {

            // The bool parameter is not read. Chunks recurse into the int overload, which applies
            // the bitshift rule.
            if (!_bIsDeviceConnected || _ctrlEndPt == null)
                return false;

            if (buf.Length < len)
                return false;

            // USB buffer is 4096 bytes.number of read registers must be lower than the USB buffer amount.
            // this is necessary to perform the read operation correctly.  
            int USBBufferamt = 4096; 
            if (len > USBBufferamt)
            {
               
                if (regByteLen <= 0)
                    return false;
                // because the max number of bytes allowed for the USB is 4096, the number of registers to be read 
                // must first be calculated based on the modulus of the regBytelen, which specifies the amount of bytes of that register.
                // after calculating the number of registers it can read, it will split up the reads into individual read operations.
                USBBufferamt = (USBBufferamt / regByteLen) * regByteLen;
                

                ushort startreg = 0;
                if (byteAddress.Length < 2)
                {
                    startreg = (ushort)(byteAddress[0]);
                }
                else
                {
                    startreg = (ushort)((byteAddress[0] << 8) | (byteAddress[1]));
                }

                int numloops = (int)Math.Ceiling((float)len / (float)USBBufferamt);
                byte[] dataset = new byte[USBBufferamt];
                int buffercount = 0;


                //split up the reads.
                for (int count = 0; count < numloops; count++)
                {
                    byteAddress[0] = (byte)(startreg >> 8);
                    byteAddress[1] = (byte)(startreg & 0xFF);
                    int buflength = Math.Min(USBBufferamt, len - buffercount);
                    if (!ReadData(ref dataset, buflength, ref byteAddress, regByteLen, chipAddress, format, 2))
                        return false;
                    // transfer the data from the data set to the buffer

                    for (int regcount = 0; regcount < buflength; regcount++)
                    {
                        buf[buffercount + regcount] = dataset[regcount];

                        
                    }

                    startreg += (ushort)(buflength / regByteLen);
                    buffercount += buflength;
                    
                    
                }
                return true;

            }
            else
            {
                ushort nIndex = (ushort)format; // nIndex is the value for Setup Packet’s wIndex field.
                nIndex = (ushort)(nIndex | 0xFF00);
                nIndex = (ushort)(nIndex & 0x1FF);

                _ctrlEndPt.Target = 0;
                _ctrlEndPt.ReqType = 0x40;
                _ctrlEndPt.ReqCode = CMD_WRITE_READ;
                // On the direct path the chip address is sent unshifted, whatever the bitshift
                // setting.
                _ctrlEndPt.Value = (ushort)(chipAddress);
                _ctrlEndPt.Index = nIndex;
                int addlen = byteAddress.Length;
                bool bIsWrite = _ctrlEndPt.Write(ref byteAddress, ref addlen);
                if (!bIsWrite)
                    return false;

                if (!waitForWrite(chipAddress))
                {
                    return false;
                }
                
                _ctrlEndPt.Target = 0;
                _ctrlEndPt.ReqType = 0x40;
                _ctrlEndPt.ReqCode = CMD_READ;
                _ctrlEndPt.Value = (ushort)(chipAddress);
                _ctrlEndPt.Index = nIndex;
                if(!_ctrlEndPt.Read(ref buf, ref len))
                    return false;
                return waitForRead(chipAddress);
            }
        }

        /// <summary>
        /// Layout of buf: two address bytes, then data. Everything after buf[0] is sent, with len
        /// reduced by one, on the direct path.
        /// </summary>
        public bool WriteDataSPI(ref byte[] buf, int len, int regByteLen, int chipAddress, CommsFormat format)
        {
            if (!_bIsDeviceConnected || _ctrlEndPt == null)
                return false;
            byte[] bufShift = new byte[buf.Length - 1];
            _ctrlEndPt.Target = 0;
            _ctrlEndPt.ReqType = 0x40;
            _ctrlEndPt.ReqCode = CMD_WRITE;
            Array.Copy(buf, 1, bufShift, 0, bufShift.Length);
            len--; // force a single byte write
                    
                    _ctrlEndPt.Value = (ushort)(chipAddress);
            ushort nIndex = (ushort)format; 
            _ctrlEndPt.Index = (ushort)(nIndex | 0xFF00);
            _ctrlEndPt.Index &= 0x1FF;
            if (buf.Length < len)
                return false;
            int USBBufferamt = 4096;
            if (len > USBBufferamt)
            {
                // because the max number of bytes allowed for the USB is 4096, the number of bytes to be wirrten 
                // must first be calculated based on the modulus of the regBytelen, which specifies the amount of bytes of that register.
                // after calculating the number of writes it can do, it will split up the writes into individual write operations.
                if (regByteLen <= 0)
                    return false;
                // Two bytes of each chunk are kept for the address header. With regByteLen 3 that
                // gives (4094/3)*3+2 = 4094 bytes.
                USBBufferamt = ((USBBufferamt - 2) / regByteLen) * regByteLen + 2;


                /* the starting address to write to.*/
                ushort startreg = (ushort)((buf[0] << 8) | (buf[1]));


                // The chunk count is taken over data bytes only, excluding the two-byte header;
                // len is one less than the buffer here.
                int numloops = (int)Math.Ceiling((float)(len - 1) / (float)(USBBufferamt - 2));

                byte[] dataset = new byte[USBBufferamt];
                int buffercount = 2;


                //split up the writes into smaller atomic reads.
                for (int count = 0; count < numloops; count++)
                {
                    dataset[0] = (byte)(startreg >> 8);
                    dataset[1] = (byte)(startreg & 0xFF);
                    int writecount = 0;
                    writecount = 2; // takes care of the starting address header in the first two bytes of the buffer
                    // buffercount starts at 2 to skip the caller's address header. The chunk is
                    // filled until it is full or the data runs out.
                    for (; writecount < USBBufferamt && buffercount <= len; writecount++)
                    {
                        dataset[writecount] = buf[buffercount++];
                    }

                    // Each chunk goes through the SPI path below.
                    if (!WriteDataSPI(ref dataset, writecount, regByteLen, chipAddress, format))
                        return false;

                    startreg += (ushort)((writecount - 2) / regByteLen);

                }
                return true;

            }
            else if (!_ctrlEndPt.Write(ref bufShift, ref len))
            {
                return false;
            }


            // The status poll uses the Value already set on the endpoint, which is the chip
            // address given above.
            return waitForSPIWrite(_ctrlEndPt.Value);
        }

      
        /// <summary>
        /// Method to write data over the SPI.
        /// </summary>
        /// <param name="buf">USB buffer used for sending the write command</param>
        /// <param name="len">The length of bytes to be written</param>
        /// <param name="regByteLen">The length of the device's registers</param>
        /// <param name="chipAddress">Device's address</param>
        /// <param name="format">The communications format selected</param>
        /// <param name="RegAddSize">The device's register space.</param>
        /// <returns>True if the write was successfully completed over the SPI.</returns>
        public bool WriteData(ref byte[] buf, int len, int regByteLen, int chipAddress, CommsFormat format, int RegAddSize)
        {
            if (!_bIsDeviceConnected || _ctrlEndPt == null)
                return false;

            // bufShift holds buf without its first byte and is used when the register address
            // space is a single byte.
            byte[] bufShift = new byte[buf.Length - 1];
            _ctrlEndPt.Target = 0;
            _ctrlEndPt.ReqType = 0x40;
            _ctrlEndPt.ReqCode = CMD_WRITE;
            if (_bitshift == true)
            {
                _ctrlEndPt.Value = (ushort)(chipAddress);
            }
            else
            {
                _ctrlEndPt.Value = (ushort)((chipAddress) >> 1);
            }
            Array.Copy(buf, 1, bufShift, 0, bufShift.Length);
            // if the registers are 2 bytes in length then a reg write to addr 0x2B 0x20, would look like this:
            /* ------ ----- ----- ------ ------
             * | 0x1 | 0x2B | 0x20 | 0x0 | 0x0 |
             * ------ ------ ------ ------ ------
             * If the register length was 1 byte then the same write would look like
             * ------ ----- ------ -------
             * | 0x1 | 0x2B | 0x20 | 0x0 |
             * ------ ------ ------- -------
             * due to the registers being two bytes in length, the extra byte must always be added on. since bFirstReg and 
             * bSecondReg correspond to the 0x2B and 0x20 this is the reason for the extra byte.  The length has to be reduced by 1 
             * due to the extra register length cap in the USB buffer. (2 bytes register length count as 1.)
             */

            if (RegAddSize < 2)
            {
                // This drops the leading address byte, which is not sent on the
                // single-byte-address path.
                len--; // Write operations are always len(write)-1. 
            }
            ushort nIndex = (ushort)format; // nIndex is the value for Setup Packet’s wIndex field.
            _ctrlEndPt.Index = (ushort)(nIndex | 0xFF00);
            _ctrlEndPt.Index &= 0x1FF;
            if (buf.Length < len)
                return false;
            int USBBufferamt = 4096;
            if (len > USBBufferamt)
            {
                // because the max number of bytes allowed for the USB is 4096, the number of bytes to be wirrten 
                // must first be calculated based on the modulus of the regBytelen, which specifies the amount of bytes of that register.
                // after calculating the number of writes it can do, it will split up the writes into individual write operations.
                if (regByteLen <= 0)
                    return false;
                // Two bytes per chunk are kept for the address header. With regByteLen 2 that
                // gives 2047*2+2 = 4096 bytes.
                USBBufferamt = ((USBBufferamt-2) / regByteLen) * regByteLen+2; 

                
        
                /* the starting address to write to.*/
                ushort startreg = (ushort) ( (buf[0] << 8) | (buf[1]));
                

                int numloops = (int)Math.Ceiling((float)(len-2) / (float)(USBBufferamt-2));
               
                byte[] dataset = new byte[USBBufferamt];
                int buffercount = 2;


                //split up the writes into smaller atomic reads.
                for (int count = 0; count < numloops; count++)
                {
                    dataset[0] = (byte)(startreg >> 8);
                    dataset[1] = (byte)(startreg & 0xFF);
                    int writecount = 0;
                    writecount = 2; // takes care of the starting address header in the first two bytes of the buffer
                    for (; writecount < USBBufferamt && buffercount < len; writecount++)
                    {
                        dataset[writecount] = buf[buffercount++];
                    }

                    if (!WriteData(ref dataset, writecount, regByteLen, chipAddress, format, RegAddSize))
                        return false;

                    // The start register advances by the number of whole registers sent in this
                    // chunk.
                    startreg += (ushort)((writecount-2) / regByteLen);
                    
                }
                return true;

            }
            else if (RegAddSize < 2)
            {
                if (!_ctrlEndPt.Write(ref bufShift, ref len))
                {
                    return false;
                }

            }
            else if (!_ctrlEndPt.Write(ref buf, ref len))
            {
                return false;
            }

            return waitForWrite(chipAddress);

        }

        /// <summary>
        /// Method to write data over the I2C.
        /// </summary>
        /// <param name="buf">USB buffer used for sending the write command</param>
        /// <param name="len">The length of bytes to be written</param>
        /// <param name="regByteLen">The length of the device's registers</param>
        /// <param name="chipAddress">Device's address</param>
        /// <param name="format">The communications format selected</param>
        /// <param name="ok">True to write the data bytes to the given chip address with bit shifting, false to take the chip address from the buffer</param>
        /// <returns>True if the write was successfully completed over the I2C.</returns>
        public bool WriteData(ref byte[] buf, int len, int regByteLen, int chipAddress, CommsFormat format, bool ok)
        {
            if (!_bIsDeviceConnected || _ctrlEndPt == null)
                return false;

            
            _ctrlEndPt.Target = 0;
            _ctrlEndPt.ReqType = 0x40;
            _ctrlEndPt.ReqCode = CMD_WRITE;
            ushort nIndex = (ushort)format; // nIndex is the value for Setup Packet’s wIndex field.
            _ctrlEndPt.Index = (ushort)(nIndex | 0xFF00);
            _ctrlEndPt.Index &= 0x1FF;
            if (buf.Length < len)
                return false;
            int USBBufferlength = 4096;
            // Layout of buf: two address bytes, then the payload.
            byte[] dataset = new byte[buf.Length - 2];
            byte[] data = new byte[1];
            if (ok == true)
            {
                _ctrlEndPt.Value = (ushort)chipAddress;
                Array.Copy(buf, 2, dataset, 0, dataset.Length);
                // Two leading bytes are not sent. For example, len 4 sends 2 bytes.
                len = len-2; // Write operations are always len(write)-2.

            }
            else
            {
                dataset[0] = (byte)(buf[2]);
                dataset[1] = (byte)(buf[3]);
                data[0] = (byte)(buf[3]);
                // Three leading bytes are skipped. The chip address comes from buf[2], shifted to
                // 7 bits, and a single byte, buf[3], is written.
                len = len-3;
                _ctrlEndPt.Value = (ushort)(buf[2] >> 1);
               
            }
            
            // Above 4096 bytes, this path sends nothing and fails.
            if (len > USBBufferlength)
            {
                
                return false;
                
            }
            else if (ok == true)
            {
                if (!_ctrlEndPt.Write(ref dataset, ref len))
                {
                        return false;
                }
                // The bitshift flag is changed here. Later reads, writes and status polls address
                // the chip according to which form of this call ran last.
                _bitshift = true;
                return waitForWrite(chipAddress);
            }
            else
            {
                if (!_ctrlEndPt.Write(ref data, ref len))
                {
                    return false;
                }
                _bitshift = false;
                // The poll uses the address derived from buf, not the chipAddress argument.
                return waitForWrite(_ctrlEndPt.Value);
            }
        }

        /// <summary>
        /// Method to grab the status of the transfer.
        /// </summary>
        /// <param name="chipAddress">The device address</param>
        /// <returns>The status of the transfer;</returns>
        public TransferStatus GetSPIReadStatus(int chipAddress)
        {
            // This status read reuses the shared control endpoint. It expects _ctrlEndPt to be
            // non-null, because no check is made here.
            _ctrlEndPt.Target = 0;
            _ctrlEndPt.ReqType = 0x40;
            _ctrlEndPt.ReqCode = CMD_CHECK_READ;
            _ctrlEndPt.Value = (ushort)(chipAddress);
            _ctrlEndPt.Index = (ushort)(0x00);

            int cnt = 1;
            byte[] buf = new byte[1];

            // A failed read or a byte outside the enum range both map to Exception.
            if (_ctrlEndPt.Read(ref buf, ref cnt) && buf[0] <= (byte)TransferStatus.Exception)
            {
                return ((TransferStatus)(buf[0]));
            }
            else
            {
                return TransferStatus.Exception;
            }
        }
        /// <summary>
        /// Method to grab the status of the transfer.
        /// </summary>
        /// <param name="chipAddress">The device address</param>
        /// <returns>The status of the transfer;</returns>
        public TransferStatus GetReadStatus(int chipAddress)
        {
            _ctrlEndPt.Target = 0;
            _ctrlEndPt.ReqType = 0x40;
            _ctrlEndPt.ReqCode = CMD_CHECK_READ;
            if (_bitshift == true)
            {
                _ctrlEndPt.Value = (ushort)(chipAddress);
            }
            else
            {
                _ctrlEndPt.Value = (ushort)((chipAddress) >> 1);
            }
            _ctrlEndPt.Index = (ushort)(0x00);

            int cnt = 1;
            byte[] buf = new byte[1];

            if (_ctrlEndPt.Read(ref buf, ref cnt) && buf[0] <= (byte)TransferStatus.Exception)
            {
                return ((TransferStatus)(buf[0]));
            }
            else
            {
                return TransferStatus.Exception;
            }
        }
        /// <summary>
        /// Method to grab the status of the transfer.
        /// </summary>
        /// <param name="chipAddress">The device address</param>
        /// <returns>The status of the transfer;</returns>
        public TransferStatus GetSPIWriteStatus(int chipAddress)
        {
            _ctrlEndPt.Target = 0;
            _ctrlEndPt.ReqType = 0x40;
            _ctrlEndPt.ReqCode = CMD_CHECK_WRITE;
            _ctrlEndPt.Value = (ushort)(chipAddress);
            _ctrlEndPt.Index = (ushort)(0x00);

            int cnt = 1;
            byte[] buf = new byte[1];

            if (_ctrlEndPt.Read(ref buf, ref cnt) && buf[0] <= (byte)TransferStatus.Exception)
            {
                return ((TransferStatus)(buf[0]));
            }
            else
            {
                return TransferStatus.Exception;
            }
        }

        /// <summary>
        /// Method to grab the status of the transfer.
        /// </summary>
        /// <param name="chipAddress">The device address</param>
        /// <returns>The status of the transfer;</returns>
        public TransferStatus GetWriteStatus(int chipAddress)
        {
            _ctrlEndPt.Target = 0;
            _ctrlEndPt.ReqType = 0x40;
            _ctrlEndPt.ReqCode = CMD_CHECK_WRITE;
            // Value is only overwritten when it is 0 or 1. Otherwise the address set by the
            // preceding write request is kept for the poll.
            if (_ctrlEndPt.Value < 2)
            {
                if (_bitshift == true)
                {
                    _ctrlEndPt.Value = (ushort)(chipAddress);
                }
                else
                {
                    _ctrlEndPt.Value = (ushort)((chipAddress) >> 1);
                }
            }
            _ctrlEndPt.Index = (ushort)(0x00);

            int cnt = 1;
            byte[] buf = new byte[1];

            if (_ctrlEndPt.Read(ref buf, ref cnt) && buf[0] <= (byte)TransferStatus.Exception)
            {
                return ((TransferStatus)(buf[0]));
            }
            else
            {
                return TransferStatus.Exception;
            }
        }

        /// <summary>
        /// True if the device is connected to the USB port
        /// </summary>
        public bool IsDeivceConnected
        {
            get 
            {
                return _bIsDeviceConnected;
            }
        }

        /// <summary>
        /// Delegate to participate in the Plug and Play Event for the CyUSB
        /// </summary>
        /// <param name="bDeviceConnected"></param>
        public delegate  void PnPCallback(bool bDeviceConnected);

        public event PnPCallback PnPCallbackEvent;

        App_PnP_Callback                _evHandler;
        CyUSBDevice                     _dauDevice;
        USBDeviceList                   _usbDevices;
        CyControlEndPoint               _ctrlEndPt;
     
        /// <summary>
        /// This is set only by initDevice, at construction and on plug and play events.
        /// </summary>
        bool                            _bIsDeviceConnected; // connector to previous legacy code.

        /// <summary>
        /// THe Plug and Play event handler for the CyUSB
        /// </summary>
        /// <param name="pnpEvent"></param>
        /// <param name="hRemovedDevice"></param>
        private void PnP_Event_Handler(IntPtr pnpEvent, IntPtr hRemovedDevice)
        {
            // On removal the list entry is dropped and the device is cleared before the rescan, so
            // a stale handle is never kept.
            if (pnpEvent.Equals(CyConst.DBT_DEVICEREMOVECOMPLETE))
            {
                _usbDevices.Remove(hRemovedDevice);
                _dauDevice = null;
                initDevice();
            }

            if (pnpEvent.Equals(CyConst.DBT_DEVICEARRIVAL))
            {
                // On arrival the list is refreshed before the rescan, so the new device can be
                // found by its IDs.
                _usbDevices.Add();
                initDevice();
            }

            // Subscribers are told the connection state after every event, including event kinds
            // not handled above.
            if (PnPCallbackEvent != null)
            {
                PnPCallbackEvent(_bIsDeviceConnected);
            }
            
        }

        /// <summary>
        /// Standard IDispose clean up
        /// </summary>
        public void Dispose()
        {
            // The object is the singleton, so after Dispose the device list is gone for the rest
            // of the process.
            if (_usbDevices != null)
            {
                _usbDevices.Dispose();
            }
        }

        /// <summary>
        /// A loop which polls the register for the SPI write transfer to be completed.
        /// </summary>
        /// <param name="chipAddress">The IC's address</param>
        /// <returns>True if the transfer is completed.</returns>
        bool waitForSPIWrite(int chipAddress)
        {
            int nAttempt = 0;
            TransferStatus status;
            do
            {
                // Each attempt spins briefly, polls, and then sleeps about 1 ms. That allows at
                // most 101 polls.
                System.Threading.Thread.SpinWait(100); //slight pause for stress reasons
                nAttempt++;
                status = GetSPIWriteStatus(chipAddress);
                if (TransferStatus.Success == status)
                {
                    return true;
                }
                System.Threading.Thread.Sleep(1);
            }
            while ((status == TransferStatus.Writing) && (nAttempt <= 100));
            return (false);
        }

        /// <summary>
        /// A loop which polls the register for the I2C write transfer to be completed.
        /// </summary>
        /// <param name="chipAddress">The IC's address</param>
        /// <returns>True if the transfer is completed.</returns>
        bool waitForWrite(int chipAddress)
        {
            int nAttempt = 0;
            TransferStatus status;
            do
            {
                System.Threading.Thread.SpinWait(100); //slight pause for stress reasons
                nAttempt++;
                status = GetWriteStatus(chipAddress);
                if (TransferStatus.Success == status)
                {
                    return true;
                }
                System.Threading.Thread.Sleep(1);
            }
            while ((status == TransferStatus.Writing) && (nAttempt <= 100));
            return (false);
        }

        /// <summary>
        /// A loop which polls the register for the SPI read transfer to be completed.
        /// </summary>
        /// <param name="chipAddress">The IC's address</param>
        /// <returns>True if the transfer is completed.</returns>
        bool waitForSPIRead(int chipAddress)
        {
            int nAttempt = 0;
            TransferStatus status;
            do
            {
                System.Threading.Thread.SpinWait(100); //slight pause for stress reasons
                nAttempt++;
                status = GetSPIReadStatus(chipAddress);
                if (TransferStatus.Success == status)
                {
                    return true;
                }
                System.Threading.Thread.Sleep(1);
            }
            while ((status == TransferStatus.None) && (nAttempt <= 100));
            return (false);
        }


        /// <summary>
        /// A loop which polls the register for the I2C read transfer to be completed.
        /// </summary>
        /// <param name="chipAddress">The IC's address</param>
        /// <returns>True if the transfer is completed.</returns>
        bool waitForRead(int chipAddress)
        {
            int nAttempt = 0;
            TransferStatus status;
            do
            {
                System.Threading.Thread.SpinWait(100); //slight pause for stress reasons
                nAttempt++;
                status = GetReadStatus(chipAddress);
                if (TransferStatus.Success == status)
                {
                    return true;
                }
                System.Threading.Thread.Sleep(1);
            }
            while ((status == TransferStatus.None) && (nAttempt <= 100));
            return (false);
        }
    }
}
