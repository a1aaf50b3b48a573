namespace Analog.Data
{
	/// <summary>
	/// Joins data, text and binding contracts into one bindable item.
	/// </summary>
	public interface IUIData: IDataSource, ITextSource, IUIBindable
	{
		object Owner{ set; get; }
		
        // active indicates the existence of the object, some uidata does not exist because of the setting in deviceconfig.xml
        bool Active { get; set; }
	}
}
