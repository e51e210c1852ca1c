namespace FenraNo.Base
{
	/// <summary>
	/// An item that lives in the Items of a parent model.
	/// </summary>
	public interface SiIChildObject
	{
		bool IsVisible { get; }
	}
}
