/*
 * Holds one folder's error text together with the errors of its items, copied from any
 * FolderResultBase so it can be serialized to JSON. Only members marked with JsonProperty are
 * written, under the names given in the attributes. Each failing item is converted to an
 * ItemError, so the whole folder uses these concrete types.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

[JsonObject( MemberSerialization.OptIn )]
internal sealed class FolderError : FolderResultBase, IResultEntry {
	public FolderError() {
	}

	/// <summary>
	/// Copies the three text fields and converts every item the source reports as failed.
	/// ItemsWithErrors stays null when there are none, so no empty list is stored.
	/// </summary>
	public FolderError( FolderResultBase source ) {
		this.DisplayText = source.DisplayText;
		this.ErrorMessage = source.ErrorMessage;
		this.ErrorDetails = source.ErrorDetails;

		foreach ( ItemResultBase itemWithError in source.GetItemsWithErrors() ) {
			if ( this.ItemsWithErrors == null )
				this.ItemsWithErrors = new List<ItemError>();
			this.ItemsWithErrors.Add( new ItemError( itemWithError ) );
		}
	}

	[JsonProperty( "displayText" )]
	public string DisplayText {
		get { return this.displayText; }
		set { this.displayText = value; }
	}

	[JsonProperty( "errorMessage" )]
	public string ErrorMessage {
		get { return this.errorMessage; }
		set { this.errorMessage = value; }
	}

	[JsonProperty( "errorDetails" )]
	public string ErrorDetails {
		get { return this.errorDetails; }
		set { this.errorDetails = value; }
	}

	[JsonProperty( "itemsWithErrors" )]
	public List< ItemError > ItemsWithErrors {
		get { return this.itemsWithErrors; }
		set { this.itemsWithErrors = value; }
	}

	/// <summary>
	/// Returns the stored items as the base type, and yields nothing instead of throwing when
	/// ItemsWithErrors is null.
	/// </summary>
	public IEnumerable< ItemResultBase > GetItemsWithErrors() {
		if ( this.ItemsWithErrors != null )
			foreach ( ItemError itemWithError in this.ItemsWithErrors )
				yield return itemWithError;
	}

	private string displayText;
	private string errorMessage;
	private string errorDetails;
	private List< ItemError > itemsWithErrors;
}
