/*
 * Contract for a named object with a caption, data text and default format.
 */
using System;
using System.ComponentModel;

namespace Analog.Data
{
	public interface ITextSource : IFormattable
	{
		string GetName();
		
		[ParenthesizePropertyName(true)]
		string Caption{get; set;}

        string DataString{get; set;}

		string DefaultFormat{ get; set; }
	}
}
