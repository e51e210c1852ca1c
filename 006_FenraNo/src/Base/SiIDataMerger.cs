using System;

namespace FenraNo.Base
{
	/// <summary>
	/// Keeps the values of info objects in Data, which is an IDictionary&lt;string, object&gt; keyed
	/// by property name.
	/// </summary>
	public interface SiIDataMerger
	{
		void Initialize(Type dataType);

		void Update(object info);

		object Data { get; }
	}
}
