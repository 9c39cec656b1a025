/*
 * Generic EventArgs carrying a single settable value of any type.
 */
using System;

/// <summary>
/// Event arguments which can hold any value.
/// </summary>
/// <typeparam name="T">Type of the value.</typeparam>
internal sealed class ValueEventArgs<T> : EventArgs
{
    public T Value { get; set; }
}
