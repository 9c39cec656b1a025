using System;
using System.Collections.Generic;
using RalviRio.Common.Search;

internal sealed class SearchQueryTerm
{
	private string @field;
	private TextualQueryTermType type;
	private string text;
	private bool exclude;
	
	/// <summary>
	/// The field to search on.
	/// </summary>
	public string Field
	{
		get { return @field; }
		set { @field = value; }
	}
	
	/// <summary>
	/// The type of search to use.
	/// </summary>
	public TextualQueryTermType Type
	{
		get { return type; }
		set { type = value; }
	}
	
	/// <summary>
	/// The text value to search for.
	/// </summary>
	public string Text
	{
		get { return text; }
		set { text = value; }
	}
	
	/// <summary>
	/// Whether the term should be excluded.
	/// </summary>
	public bool Exclude
	{
		get { return exclude; }
		set { exclude = value; }
	}
	/// <summary>
	/// Builds a readable summary, such as Exclude set, Field "From" and Text "bob" giving
	/// "Excluded; Field 'From'; &lt;Type&gt;: bob".
	/// </summary>
	public override string ToString()
	{
		string result = string.Empty;
		if (this.exclude) {
			result += "Excluded; ";
		}
		// A null field leaves out the field part entirely.
		if (this.@field != null) {
			result += "Field '" + this.@field + "'; ";
		}
		
		result += this.type.ToString() + ": ";
		
		// A null text appends nothing, since string concatenation treats null as empty.
		result += this.text;
		
		return result;
	}
}

internal sealed class SearchQueryTermList :
	List<SearchQueryTerm>
{
}
