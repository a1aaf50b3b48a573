namespace Analog.Data.Persistor
{
	/// <summary>
	/// Summary description for SaveFormat.
	/// </summary>
	public enum PersistorFormat: int
	{
		/// <summary>
		/// Values 1 to 5 are flat formats and 6 to 10 are hierarchical ones, in the same order.
		/// </summary>
		NotValid            =(int)  0,
		FlatBinary          =(int)  1,
		FlatSoap            =(int)  2,
		FlatXML             =(int)  3,
        FlatText            =(int)  4,
        FlatSpreadSheet     =(int)  5,
		HirachyBinary       =(int)  6,
		HirachySoap         =(int)  7,
		HirachyXML          =(int)  8,
        HirachyText         =(int)  9,
        HirachySpreadSheet  =(int)  10
	}
}
