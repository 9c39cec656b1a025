/*
 * Describes which client handshake state may follow which. A static table is built once and shared
 * by every instance; it maps each state to the list of states it may move to. IsTransitionAllowed
 * looks up the old state and checks the new one against its list. The overload taking connection
 * state objects compares only their StateId values.
 */
using System;
using System.Collections.Generic;

using JetBrains.Annotations;

namespace Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates
{
   internal class HandshakeStateMachineDescriptor : IHandshakeStateMachineDescriptor
   {
      #region Fields

      /// <summary>
      /// Only read after the static constructor fills it. A state with an empty list allows no
      /// transition out, and IsTransitionAllowed treats a state absent from the table the same way.
      /// </summary>
      private static readonly Dictionary<HandshakeState, List<HandshakeState>> _transitions;

      #endregion

      #region Initialization

      static HandshakeStateMachineDescriptor()
      {
         // Every state except Unknown and ClientDisconnected may go to ClientDisconnected, and
         // those two have no successors. Besides the chain ClientStart, WaitForServerHello,
         // WaitForEncryptedExtensions, WaitForCertificateRequestOrCertificate, WaitForCertificate,
         // WaitForCertificateVerify, WaitForFinished, ClientConnected, there are shortcuts and
         // loops. WaitForEncryptedExtensions may jump to WaitForFinished, and
         // WaitForCertificateRequestOrCertificate may go directly to WaitForCertificateVerify.
         // WaitForServerHello and ClientConnected may each move to themselves.
         _transitions = new Dictionary<HandshakeState, List<HandshakeState>>
                        {
                           { HandshakeState.Unknown, new List<HandshakeState>()},
                           { HandshakeState.ClientDisconnected, new List<HandshakeState>()},
                           { HandshakeState.ClientStart, new List<HandshakeState>
                                                         {
                                                            HandshakeState.ClientWaitForServerHello,
                                                            HandshakeState.ClientDisconnected
                                                         }
                           },
                           { HandshakeState.ClientWaitForServerHello, new List<HandshakeState>
                                                                      {
                                                                         HandshakeState.ClientWaitForEncryptedExtensions,
                                                                         HandshakeState.ClientWaitForServerHello,
                                                                         HandshakeState.ClientDisconnected
                                                                      }
                           },
                           { HandshakeState.ClientWaitForEncryptedExtensions, new List<HandshakeState>
                                                                              {
                                                                                 HandshakeState.ClientWaitForCertificateRequestOrCertificate,
                                                                                 HandshakeState.ClientWaitForFinished,
                                                                                 HandshakeState.ClientDisconnected
                                                                              }
                           },
                           { HandshakeState.ClientWaitForCertificateRequestOrCertificate, new List<HandshakeState>
                                                                                          {
                                                                                             HandshakeState.ClientWaitForCertificate,
                                                                                             HandshakeState.ClientWaitForCertificateVerify,
                                                                                             HandshakeState.ClientDisconnected
                                                                                          }
                           },
                           { HandshakeState.ClientWaitForCertificate, new List<HandshakeState>
                                                                      {
                                                                         HandshakeState.ClientWaitForCertificateVerify,
                                                                         HandshakeState.ClientDisconnected
                                                                      }
                           },
                           { HandshakeState.ClientWaitForCertificateVerify, new List<HandshakeState>
                                                                            {
                                                                               HandshakeState.ClientWaitForFinished,
                                                                               HandshakeState.ClientDisconnected
                                                                            }
                           },
                           { HandshakeState.ClientWaitForFinished, new List<HandshakeState>
                                                                   {
                                                                      HandshakeState.ClientConnected,
                                                                      HandshakeState.ClientDisconnected
                                                                   }
                           },
                           { HandshakeState.ClientConnected, new List<HandshakeState>
                                                             {
                                                                HandshakeState.ClientConnected,
                                                                HandshakeState.ClientDisconnected
                                                             }
                           }
                        };
      }

      #endregion

      #region Other

      /// <summary>
      /// Returns false both for an oldState missing from the table and for a target not in its
      /// list. For example, ClientStart to ClientWaitForServerHello gives true, ClientStart to
      /// ClientConnected gives false, and ClientDisconnected to any state gives false.
      /// </summary>
      public bool IsTransitionAllowed(HandshakeState oldState, HandshakeState newState)
      {
         List<HandshakeState> transition;

         return _transitions.TryGetValue(oldState, out transition) && transition.Contains(newState);
      }

      /// <summary>
      /// Null arguments throw ArgumentNullException; otherwise only the state ids decide. Two
      /// distinct ClientConnected state objects therefore count as an allowed self-transition.
      /// </summary>
      public bool IsTransitionAllowed([NotNull]IHandshakeConnectionState oldState, [NotNull]IHandshakeConnectionState newState)
      {
         if (oldState == null)
         {
            throw new ArgumentNullException(nameof(oldState));
         }
         if (newState == null)
         {
            throw new ArgumentNullException(nameof(newState));
         }

         return IsTransitionAllowed(oldState.StateId, newState.StateId);
      }

      #endregion
   }
}
