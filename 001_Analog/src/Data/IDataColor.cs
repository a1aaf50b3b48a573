/*
 * Contract exposing a data color and an update event.
 */
using System;
using System.Drawing;

namespace Analog.Data
{
	public interface IDataColor
	{
		Color DataColor{get;}

	   event EventHandler OnColorUpdateEventHandler;

	}
}
