using Rebex;
using System;


/// <summary>
/// Thrown in case the input data provided causes an invalid validation state.
/// </summary>
internal sealed class ValidationException : Exception
{
    /// <summary>
    /// Gets or sets whether this exception was handled by UI (message displayed or otherwise).
    /// </summary>
    public bool Handled { get; set; }

    /// <summary>
    /// Gets the validation state.
    /// </summary>
    public ValidationState ValidationState { get; }

    /// <summary>
    /// Handled lets the UI mark the error as already shown, so higher levels do not display it
    /// again.
    /// </summary>
    public ValidationException(string message, ValidationState validationState, bool handled,  Exception innerException = null)
        : base(message, innerException)
    {
        Handled = handled;
        ValidationState = validationState;
    }

    /// <summary>
    /// This overload keeps the base message and the default ValidationState.
    /// </summary>
    public ValidationException(bool handled)
    {
        Handled = handled;
    }
}
