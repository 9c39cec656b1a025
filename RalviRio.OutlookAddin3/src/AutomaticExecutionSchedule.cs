/*
 * Holds whether a task runs automatically, an optional pause between runs and an optional
 * time-of-day maintenance window, and converts that state to and from a string through a
 * PropertyBag. The fields are set only in the constructor and exposed through read-only
 * properties, so an instance does not change after it is created.
 * GetEffectiveAutomaticExecutionEnabled combines the automatic flag with the window and the
 * current local time, and it may only be called when Automatic is true.
 */
using System;

sealed class AutomaticExecutionSchedule
{
    #region Constants

    public const int DefaultAutomaticPauseBetweenExecutions = 300;

    #endregion Constants

    #region Constructor

    public AutomaticExecutionSchedule(bool automatic, int? automaticPauseBetweenExecutions, TimeOfDayRange automaticMaintenanceWindows)
    {
        this._automatic = automatic;
        this._automaticPauseBetweenExecutions = automaticPauseBetweenExecutions;
        this._automaticMaintenanceWindows = automaticMaintenanceWindows;
    }

    /// <summary>
    /// Builds a manual schedule: automatic is off, and there is neither a pause nor a maintenance
    /// window.
    /// </summary>
    public static AutomaticExecutionSchedule CreateManual() =>
        new AutomaticExecutionSchedule(false, default(int?), default(TimeOfDayRange));

    #endregion

    #region Automatic

    private bool _automatic;
    public bool Automatic => this._automatic;

    #endregion Automatic

    #region AutomaticPauseBetweenExecutions

    private int? _automaticPauseBetweenExecutions;
    public int? AutomaticPauseBetweenExecutions => this._automaticPauseBetweenExecutions;

    #endregion AutomaticPauseBetweenExecutions

    #region AutomaticMaintenanceWindows

    private TimeOfDayRange _automaticMaintenanceWindows;
    public TimeOfDayRange AutomaticMaintenanceWindows => this._automaticMaintenanceWindows;

    #endregion AutomaticMaintenanceWindows

    #region Serialization / Deserialization

    /// <summary>
    /// Callers must check Automatic first, because a false flag throws. The method returns true
    /// when no window is set or when the window does not contain the current local time, so runs
    /// are held back only inside the window.
    /// </summary>
    public bool GetEffectiveAutomaticExecutionEnabled()
    {
        if (!this._automatic) throw new InvalidOperationException("Automatic is not set to true.");
        return (this._automaticMaintenanceWindows is null || !this._automaticMaintenanceWindows.Contains(DateTime.Now));
    }

    public string Serialize()
    {
        PropertyBag store = new PropertyBag();
        store.Write("automatic", (bool?)this._automatic);
        store.Write("automaticPauseBetweenExecutions", (long?)this._automaticPauseBetweenExecutions);
        // The window key is written only when a window exists, and Deserialize treats a missing
        // key as no window.
        if (this._automaticMaintenanceWindows is not null)
        {
            store.Write("automaticMaintenanceWindows", this._automaticMaintenanceWindows.ToString());
        }
        return store.Serialize();
    }

    public static AutomaticExecutionSchedule Deserialize(string str)
    {
        PropertyBag store = PropertyBag.Deserialize(str);
        // A missing automatic key is read as false.
        bool automatic = store.ReadBoolean("automatic") ?? false;
        int? automaticPauseBetweenExecutions = store.ReadInt32("automaticPauseBetweenExecutions");
        string automaticMaintenanceWindows = store.ReadString("automaticMaintenanceWindows");
        return new AutomaticExecutionSchedule(
            automatic,
            automaticPauseBetweenExecutions,
            (automaticMaintenanceWindows is not null ? TimeOfDayRange.Parse(automaticMaintenanceWindows) : default));
    }

    #endregion Serialization / Deserialization
}
