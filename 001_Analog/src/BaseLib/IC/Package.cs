using System;
using Analog.Data ;

namespace Analog.BaseLib.IC
{
	/// <summary>
	/// Carries one chip access request through the queues, holding its target, addressing, data and
	/// status. It is serializable, so every field it holds must be serializable too.
	/// </summary>
	[Serializable]
	public class Package
	{
		#region Members
		public object sender ;
		public object chip ;						// the device to be handled
		public int mode ;							// to handle specific chip mode bypassing ( like : R/W )
		public int protocol ;
		public int waitTime ;						// if the microcontroller needs to wait something else to needs to be sent 
		public PriorityLevel priority ;				// handling priority of the package in the queues
		public string specialformat ;
		public string FriendlyName ;

		// chip-package addressing infos
		public string parameterName ;				// the parameter to read or write chip 
		public uint address ;						// the addess if parameterName is exist
		public byte[] values ;						// the data to write to address of parameter 
		public int ReadBackAddress ;

		public object data ;						// additional information to be carried by the package ( Exception. Inner, ... )
		public ComStatus status ;					// actual status of the package
		public bool read = false ;					// indicated it is a Read event
		public bool readwrite = false ;				// indicated if it is a read write event (we call write...OrInit... operation)
        public bool isstatic = false; //indicator that chip parameter is static;
        public bool capture = true;
        //for i2c ds_driver
		public int RegisterByteLength = 0;			
		public int deviceAddress = -1;	
		public int algbaseaddress= -1;
		public int algbaseaddressoffset = -1;

		public int repnumber = -1;	
		#endregion
        #region total constructors
        /// <summary>
		/// To send a parameter to be either read or write
		/// </summary>
		public Package( object sender_, object chip_, string parameterName_ )
		{
			sender = sender_ ;
			chip = chip_ ;
			// Every constructor starts mode, protocol and waitTime at -1, and priority at Medium.
			mode = -1 ;
			protocol = -1 ;
			waitTime = -1 ;
			priority = PriorityLevel.Medium ;

			parameterName = parameterName_ ;
			address = 0 ;
			values = null ;
			data = null ;
			// for an action without return
			status = ComStatus.None ;
            capture = true;
		}

		public Package( object sender_, object chip_, string parameterName_, int repeaternumber_ )
		{ 
			sender = sender_ ;
			chip = chip_ ;
			mode = -1 ;
			protocol = -1 ;
			waitTime = -1 ;
			priority = PriorityLevel.Medium ;

			parameterName = parameterName_ ;
			address = 0 ;
			values = null ;
			data = null ;
			// Only this constructor sets repnumber; the others leave it at -1.
			repnumber = repeaternumber_ ;
            // for an action without return
			status = ComStatus.None ;
            capture = true;
		}

		public Package( object sender_, object chip_, uint address, int byteLength )
		{
			sender = sender_ ;
			chip = chip_ ;
			mode = -1 ;
			protocol = -1 ;
			waitTime = -1 ;
			priority = PriorityLevel.Medium ;

			parameterName = "" ;
			this.address = address ;
			data = null ;
			read = false ;
			readwrite = false ;
			// The buffer is zero-filled and sized to byteLength. A negative byteLength throws.
			values = new byte[byteLength] ;
			// for an action without return
			status = ComStatus.None ;
            capture = true;
		}

		public Package( object sender_, object chip_, uint address )
		{
			sender = sender_ ;
			chip = chip_ ;
			mode = -1 ;
			protocol = -1 ;
			waitTime = -1 ;
			priority = PriorityLevel.Medium ;

			parameterName = "" ;
			this.address = address ;
			values = null ;
			data = null ;
			read = false ;
			readwrite = false ;
			// for an action without return
			status = ComStatus.None ;
            capture = true ;
		}

        /// <summary>
		/// To copy an existing package
		/// </summary>
        public Package(Package packFrom)
		{
			sender = packFrom.sender ;
			chip = packFrom.chip ;
			mode = packFrom.mode ;
			protocol = packFrom.protocol ;
			waitTime = packFrom.waitTime ;
			priority = packFrom.priority ;

			FriendlyName = packFrom.FriendlyName ;
			parameterName = packFrom.parameterName ;
			address = packFrom.address ;
			RegisterByteLength = packFrom.RegisterByteLength ;
			deviceAddress = packFrom.deviceAddress ;
			algbaseaddress = packFrom.algbaseaddress ;
			algbaseaddressoffset = packFrom.algbaseaddressoffset ;
			repnumber = packFrom.repnumber ;
			// The copy gets its own values array, so later edits to one package's bytes never
			// reach the other.
			packFrom.CopyValueTo( this ) ;
			// Data is not carried over, and status restarts at None. specialformat,
			// ReadBackAddress and isstatic are not copied, and capture is forced to true.
			data = null ;
			read = packFrom.read ;
			readwrite = packFrom.readwrite ;
			status = ComStatus.None ;
            capture = true ;
		}
		#endregion

		#region Methods
		public object GetSender()
		{
			return sender ;
		}

		public virtual void ChipCallback( byte[] source, int offsetSource, int atIndex )
		{
		}

		/// <summary>
		/// Deep copy of values; a null array stays null on the target.
		/// </summary>
		public void CopyValueTo(Package pack)
		{
			if ( values == null )
			{
				pack.values = null ;
				return ;
			}
			pack.values = new byte[values.Length] ;
			values.CopyTo( pack.values, 0 ) ;
		}

		/// <summary>
		/// compare pack with reference -> read with a given string to a written package
		/// </summary>
		public static string Compare( Package refPack, PackageReturn packRet )
		{
			if ( refPack == null ) return "Last write unsuccessfull" ;
			if ( packRet == null ) return "Last read unsuccessfull" ;

			if ( packRet.ReturnBytes == null ) return "No read Bytes" ;
			// A read shorter than the written data is allowed, and only its bytes are compared.
			// For example, 2 bytes read against 4 written match if the first 2 agree. A longer
			// read counts as a different length.
			if ( refPack.values == null || packRet.ReturnBytes.Length > refPack.values.Length ) return "Different Length" ;
			int index = 0 ;
			foreach( byte read in packRet.ReturnBytes )
			{
				if ( read != refPack.values[index] )
				{
					// Only the first mismatching byte is reported, in hex with its index.
					return "At least value : " + read.ToString( "X2" ) + "\n Different from :" + refPack.values[index].ToString( "X2" ) + "\n at index :" + index ;
				}
				index++ ;
			}
			// An empty string means the packages match; any other text describes the first
			// difference.
			return string.Empty ;
		}

		/// <summary>
		/// Compare two writtent Packages to determine if they target the same address with the same length
		/// </summary>
		public static string Compare( Package refPack, Package pack )
		{
			int index = 0 ;
			
			if ( refPack == null ) return "Last write unsuccessfull" ;
			if ( pack == null ) return "Object to compare to Last write reference null" ;
			if ( pack.address != refPack.address ) return "Different Addess" ;
			// Chips are compared by reference, not by value.
			if ( pack.chip != refPack.chip ) return "Different Chip" ;
			// Two null value arrays count as equal. Only one null counts as a length difference.
			if ( pack.values == null || refPack.values == null ) return pack.values == refPack.values ? string.Empty : "Different Length" ;
			if ( pack.values.Length !=  refPack.values.Length ) return "Different Length" ;
			
			foreach( byte b in pack.values )
			{
				if ( b != refPack.values[index] )
				{
					return "At least value : " + b.ToString( "X2" ) + "\n Different from :" + refPack.values[index].ToString( "X2" ) + "\n at index :" + index ;
				}
				index++ ;
			}
			return string.Empty ;
		}
		#endregion
	}
}
