/*
 * Persistence formats, with NotValid as zero. Each of binary, SOAP, XML, text and spreadsheet
 * comes in a Flat and a Hirachy variant.
 */
namespace Analog.Data.Persistor
{
	/// <summary>
	/// Summary description for SaveFormat.
	/// </summary>
	public enum PersistorFormat: int
	{
		NotValid            = 0,
		FlatBinary          = 1,
		FlatSoap            = 2,
		FlatXML             = 3,
        FlatText            = 4,
        FlatSpreadSheet     = 5,
		HirachyBinary       = 6,
		HirachySoap         = 7,
		HirachyXML          = 8,
        HirachyText         = 9,
        HirachySpreadSheet  = 10
	}
}
