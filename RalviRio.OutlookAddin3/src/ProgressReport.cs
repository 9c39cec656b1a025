/// <summary>
/// Collects the outcome of a run over folders and their items: SetCurrentFolder opens a new
/// FolderResult and appends it, later folder errors and failed items attach to that latest folder,
/// and each processed item increments a per-status counter. HasErrors and GetFoldersWithErrors pick
/// out folders with a folder error or failed items, and CreateStatistics turns the counters into a
/// dictionary of nonzero counts. FolderResult and ItemResult are plain holders of display and error
/// text, and StatusFormatter maps each ItemStatus to a report key or a localized string.
/// </summary>
internal sealed class ProgressReport {
    private FolderResult _currentFolder;
    private int[] _statistics;
    private System.Collections.Generic.List<FolderResult> _folders = new System.Collections.Generic.List<FolderResult>();
    public ProgressReport() {
        // The array is sized to the largest ItemStatus value plus one so it can be indexed by
        // (int)status; e.g. a maximum value of 14 gives 15 slots. Indexing relies on every value
        // lying between 0 and that maximum.
        int maxValue = -1;
        foreach (ItemStatus status in System.Enum.GetValues(typeof(ItemStatus))) {
            if ((int)status > maxValue) {
                maxValue = (int)status;
            }
        }
        _statistics = new int[maxValue + 1];
    }
    public void SetCurrentFolder(string folder) {
        // Each call starts a fresh entry, so calling twice with the same name records two separate
        // folders.
        _currentFolder = new FolderResult();
        _currentFolder.DisplayText = folder;
        _folders.Add(_currentFolder);
    }
    public void SetCurrentFolderError(System.Exception error) {
        if (_currentFolder == null) {
            throw new System.InvalidOperationException();
        }
        // A non-null error is logged and recorded on the current folder; null clears any error
        // recorded earlier for it.
        if (error != null) {
            DebugLog.Exception(error);
            _currentFolder.ErrorMessage = ExceptionFormatter.Format(error);
            _currentFolder.ErrorDetails = ExceptionFormatter.FormatExceptionInfo(error);
            return;
        }
        _currentFolder.ErrorMessage = null;
        _currentFolder.ErrorDetails = null;
    }
    public void SetItemProcessed(string displayText, ItemStatus status, System.Exception error) {
        // Every call is counted by status, whether or not an error is passed; only calls with an
        // error create an ItemResult.
        _statistics[(int)status] = _statistics[(int)status] + 1;
        // Recording an error needs a current folder, so SetCurrentFolder must be called first.
        if (error != null) {
            ItemResult item = new ItemResult();
            item.DisplayText = displayText;
            item.ErrorMessage = ExceptionFormatter.Format(error);
            item.ErrorDetails = ExceptionFormatter.FormatExceptionInfo(error);
            // The list is created lazily, so folders without failed items keep null, which
            // HasErrors and GetItemsWithErrors treat as empty.
            if (_currentFolder.ItemsWithErrors == null) {
                _currentFolder.ItemsWithErrors = new System.Collections.Generic.List<ItemResult>();
            }
            _currentFolder.ItemsWithErrors.Add(item);
        }
    }
    public bool HasErrors {
        get {
            foreach (FolderResult folder in _folders) {
                if (folder.HasErrors) {
                    return true;
                }
            }
            return false;
        }
    }
    public System.Collections.Generic.List<FolderResult> Folders {
        get {
            // Returns the live list itself, so callers see later folders and any changes they make
            // affect this report.
            return _folders;
        }
    }
    public System.Collections.Generic.Dictionary<ItemStatus, int> CreateStatistics() {
        System.Collections.Generic.Dictionary<ItemStatus, int> statistics = new System.Collections.Generic.Dictionary<ItemStatus, int>();
        foreach (ItemStatus status in System.Enum.GetValues(typeof(ItemStatus))) {
            int count = _statistics[(int)status];
            // Zero counts are left out, so a missing key means the status never occurred.
            if (count != 0) {
                statistics[status] = count;
            }
        }
        return statistics;
    }
    /// <summary>
    /// As an iterator, the filter runs only when enumerated and reflects folders added up to that
    /// point.
    /// </summary>
    public System.Collections.Generic.IEnumerable<FolderResultBase> GetFoldersWithErrors() {
        if (_folders == null) {
            yield break;
        }
        foreach (FolderResult folder in _folders) {
            if (folder.HasErrors) {
                yield return folder;
            }
        }
    }
}
internal sealed class FolderResult : FolderResultBase, IResultEntry {
    private string _displayText;
    private string _errorMessage;
    private string _errorDetails;
    private System.Collections.Generic.List<ItemResult> _itemsWithErrors;
    public string DisplayText {
        get {
            return _displayText;
        }
        set {
            _displayText = value;
        }
    }
    public string ErrorMessage {
        get {
            return _errorMessage;
        }
        set {
            _errorMessage = value;
        }
    }
    public string ErrorDetails {
        get {
            return _errorDetails;
        }
        set {
            _errorDetails = value;
        }
    }
    public System.Collections.Generic.List<ItemResult> ItemsWithErrors {
        get {
            return _itemsWithErrors;
        }
        set {
            _itemsWithErrors = value;
        }
    }
    public bool HasErrors {
        get {
            // && binds tighter than ||: a folder has errors when ErrorMessage is set, or when the
            // item list exists and is non-empty; an empty list counts as no errors.
            return ErrorMessage != null || ItemsWithErrors != null && ItemsWithErrors.Count > 0;
        }
    }
    /// <summary>
    /// Lazily yields each failed item as ItemResultBase, or nothing when no list was created.
    /// </summary>
    public System.Collections.Generic.IEnumerable<ItemResultBase> GetItemsWithErrors() {
        if (ItemsWithErrors == null) {
            yield break;
        }
        foreach (ItemResult item in ItemsWithErrors) {
            yield return item;
        }
    }
    public FolderResult() {
    }
}
internal sealed class ItemResult : ItemResultBase, IResultEntry {
    private string _displayText;
    private string _errorMessage;
    private string _errorDetails;
    public string DisplayText {
        get {
            return _displayText;
        }
        set {
            _displayText = value;
        }
    }
    public string ErrorMessage {
        get {
            return _errorMessage;
        }
        set {
            _errorMessage = value;
        }
    }
    public string ErrorDetails {
        get {
            return _errorDetails;
        }
        set {
            _errorDetails = value;
        }
    }
    public ItemResult() {
    }
}
internal static class StatusFormatter {
    /// <summary>
    /// Maps statuses to report keys; SkippedFilterGeneric and SkippedAlreadyArchived both give
    /// "skipped", so the key cannot tell them apart, and any unlisted status gives null.
    /// </summary>
    public static string Format(ItemStatus status) {
        switch (status) {
        case ItemStatus.Error:
            return "failed";
        case ItemStatus.SkippedFilterGeneric:
            return "skipped";
        case ItemStatus.SkippedFilterCutoffDate:
            return "skipped_cutoff_too_new";
        case ItemStatus.SkippedFilterCutoffBeforeDate:
            return "skipped_cutoff_too_old";
        case ItemStatus.SkippedFilterUnread:
            return "skipped_unread";
        case ItemStatus.SkippedEWSInconvertibleToMime:
            return "skipped_ews_inconvertibletomime";
        case ItemStatus.SkippedEWSItemNotFound:
            return "skipped_ews_itemnotfound";
        case ItemStatus.SkippedEWSVirusDetected:
            return "skipped_ews_virusdetected";
        case ItemStatus.SkippedGraphConversionFailed:
            return "skipped_graph_conversion_failed";
        case ItemStatus.SkippedGraphErrorItemNotFound:
            return "skipped_graph_itemnotfound";
        case ItemStatus.SkippedUnmappable:
            return "skipped_unmappable";
        // This key has no "skipped_" prefix, unlike the other skip statuses.
        case ItemStatus.SkippedInvalidSignature:
            return "invalid_signature";
        case ItemStatus.SkippedAlreadyArchived:
            return "skipped";
        case ItemStatus.Archived:
            return "archived";
        case ItemStatus.Copied:
            return "copied";
        default:
            return null;
        }
    }
    public static string FormatLocalized(ItemStatus status) {
        // Each listed status returns its own resource string, including SkippedAlreadyArchived,
        // which Format merges with the generic skip; any other status gives null.
        switch (status) {
        case ItemStatus.Error:
            return RalviRio.Common.Progress.SR.StatusError;
        case ItemStatus.SkippedFilterGeneric:
            return RalviRio.Common.Progress.SR.StatusSkippedFilterGeneric;
        case ItemStatus.SkippedFilterUnread:
            return RalviRio.Common.Progress.SR.StatusSkippedFilterUnread;
        case ItemStatus.SkippedEWSInconvertibleToMime:
            return RalviRio.Common.Progress.SR.StatusSkippedEWSIncovertibleToMime;
        case ItemStatus.SkippedEWSItemNotFound:
            return RalviRio.Common.Progress.SR.StatusSkippedEWSItemNotFound;
        case ItemStatus.SkippedEWSVirusDetected:
            return RalviRio.Common.Progress.SR.StatusSkippedEWSVirusDetected;
        case ItemStatus.SkippedGraphConversionFailed:
            return RalviRio.Common.Progress.SR.StatusSkippedGraphConversionFailed;
        case ItemStatus.SkippedUnmappable:
            return RalviRio.Common.Progress.SR.StatusSkippedUnmappable;
        case ItemStatus.SkippedFilterCutoffDate:
            return RalviRio.Common.Progress.SR.StatusSkippedFilterCutoffDate;
        case ItemStatus.SkippedFilterCutoffBeforeDate:
            return RalviRio.Common.Progress.SR.StatusSkippedFilterCutoffBeforeDate;
        case ItemStatus.SkippedInvalidSignature:
            return RalviRio.Common.Progress.SR.StatusSkippedSignature;
        case ItemStatus.SkippedAlreadyArchived:
            return RalviRio.Common.Progress.SR.StatusSkippedAlreadyArchived;
        case ItemStatus.Archived:
            return RalviRio.Common.Progress.SR.StatusArchived;
        case ItemStatus.Copied:
            return RalviRio.Common.Progress.SR.StatusCopied;
        case ItemStatus.SkippedGraphErrorItemNotFound:
            return RalviRio.Common.Progress.SR.StatusSkippedGraphErrorItemNotFound;
        default:
            return null;
        }
    }
}
