/*
 * Awaiter callback contracts in the framework namespace; the critical variant adds a
 * SecurityCritical UnsafeOnCompleted beside OnCompleted.
 */
using System;
using System.Security;

namespace System.Runtime.CompilerServices
{
    interface INotifyCompletion
    {
        void OnCompleted(Action continuation);
    }

    interface ICriticalNotifyCompletion : INotifyCompletion
    {
        [SecurityCritical]
        void UnsafeOnCompleted(Action continuation);
    }
}
