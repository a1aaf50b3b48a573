/*
 * Saves and recalls a navigator's hierarchy as XML on a stream the caller supplies. Save and
 * Recall both check that the target is a NavigatorBase, cast it to ISaveRecallXml and let it write
 * or read the content. Save wraps that content in an indented XML document.
 */
namespace Analog.Data.Persistor
{
	using System;
	using System.IO;
	using Analog.Data.UI;
	using System.Windows.Forms;
	using System.Xml;
	
	[System.Xml.Serialization.XmlRoot(Namespace="www.instruments.example")]
	public class HirachyXml : Analog.Data.Persistor.PersistorBase
	{
		public HirachyXml()
		{
		}
		public HirachyXml(object target) : base(target)
		{
			// Only this constructor sets the extension; the parameterless one leaves the base
			// class value.
			_extension = "xml";
		}
		
		/// <summary>
		/// To make sure the target to be a NavigatorBase
		/// </summary>
		private NavigatorBase GetNavigator()
		{
			if (!(_target is NavigatorBase))
				throw new Exception("Can't serialize or deserialize a non NavigatorBase target");    
			return (NavigatorBase)_target;
		}
		
		/// <summary>
		/// serialize all the controller items into Xml format
		/// </summary>
		public override void Save(System.IO.Stream stream, System.Runtime.Serialization.StreamingContext context)
		{
			XmlTextWriter xmlTextWriter = new XmlTextWriter (stream,null);
			NavigatorBase navigator = GetNavigator();
			ISaveRecallXml recall = (ISaveRecallXml)navigator;
			xmlTextWriter.Formatting = Formatting.Indented;
			xmlTextWriter.WriteStartDocument(false);

			recall.Save(xmlTextWriter, this);

			xmlTextWriter.WriteEndDocument();
			// Closing the writer flushes it and also closes the caller's stream.
			xmlTextWriter.Close();
		}
		
		/// <summary>
		/// deserialize from Xml format to all the controller items
		/// </summary>
		public override void Recall(System.IO.Stream stream, System.Runtime.Serialization.StreamingContext context)
		{
			XmlTextReader xmlTextReader = new XmlTextReader (stream);
			// With no resolver, external references in the input are not fetched.
			xmlTextReader.XmlResolver = null;
			NavigatorBase navigator = GetNavigator();
			ISaveRecallXml recall = (ISaveRecallXml)navigator;
			recall.Recall(xmlTextReader);
			xmlTextReader.Close();
		}
		/// <summary>
		/// Throws the same exception as Save when the target is not a NavigatorBase.
		/// </summary>
		public object Root{get{return GetNavigator().TopNode;}}
	}
}
