using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Soap ;
using System.IO;
using Analog.Data;

namespace Analog.Data.Persistor
{
	public class FlatSoap : PersistorBase
	{
		#region Constructor
		public FlatSoap():base()
		{
		}

		/// <param name="target"></param> the object to serialize/deserialize
		public FlatSoap( object target ):base( target )
		{
			_extension = "soap" ;
		}
		#endregion

		private NavigatorBase GetNavigator()
		{
			// Only NavigatorBase targets can be handled. Any other target, or null, throws here
			// before any stream access.
			if ( !( _target is NavigatorBase ) )
				throw ( new Exception( "Can't serialize or deserialize a non NavigatorBase target" ) ) ;

			return ( NavigatorBase ) _target ;
		}

		#region serializer

		/// <summary>
		/// Serialize the target in a soap format
		/// </summary>
		/// <stream>__stream__ the output stream</stream>
		public override void Save( Stream stream, StreamingContext context)
		{
			NavigatorBase nav = GetNavigator() ;
			SurrogateSelector selector = new SurrogateSelector() ;
			// The navigator is registered as the surrogate for its own type, so it decides what is
			// written and read for itself.
			selector.AddSurrogate( nav.GetType(), context, nav ) ;
			SoapFormatter soapFormater = new SoapFormatter( selector, context) ;
			soapFormater.Serialize( stream, nav ) ;
		}
		#endregion

		#region desearializing

		/// <summary>
		/// Deserialize the target from a soap stream
		/// </summary>
		/// <stream>__stream__ the input stream</stream>
		public override void Recall( Stream stream, StreamingContext context )
		{
			NavigatorBase nav = GetNavigator() ;
			SurrogateSelector selector = new SurrogateSelector() ;
			selector.AddSurrogate( nav.GetType(), context, nav ) ;
			SoapFormatter soapFormater = new SoapFormatter( selector, context ) ;
			// The deserialized object is discarded. Recall only has an effect through the
			// surrogate, which is the existing navigator.
			soapFormater.Deserialize( stream ) ;
		}
		#endregion
	}
}
