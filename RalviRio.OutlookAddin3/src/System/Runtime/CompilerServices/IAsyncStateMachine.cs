/*
 * Async state machine contract in the framework namespace: advance with MoveNext, attach with
 * SetStateMachine.
 */
using System.Runtime.CompilerServices;

namespace System.Runtime.CompilerServices
{
    interface IAsyncStateMachine
    {
        void MoveNext();
        void SetStateMachine(IAsyncStateMachine stateMachine);
    }
}
