/// <summary>
/// Exception for a database version mismatch. It keeps both version strings and builds its message
/// from a localized resource format filled with current, then required.
/// </summary>
internal sealed class DatabaseVersionException : System.Exception {
    public string currentVersion {
        get; private set;
    }

    public string requiredVersion {
        get;  private set;
    }

    public DatabaseVersionException( string currentVersion, string requiredVersion ) : base( RalviRio.Common.Database.ResourceStrings.DatabaseVersionExceptionMessage( currentVersion, requiredVersion ) ) {
        this.currentVersion = currentVersion;
        this.requiredVersion = requiredVersion;
    }
}
