/*
 * Keeps one Initiator per ActionType, and any action type that has never been set reads as
 * Initiator.None. The indexer and SetTemporary both reject enum values that are not defined before
 * they read or write anything. SetTemporary overrides a value for a limited span and returns a
 * disposable scope that writes the previous value back when disposed. It returns null when the
 * value would not change, and C# using blocks accept a null resource, so callers can still wrap
 * the call in one.
 */
namespace AttributeTable
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using SoldeVik.AttributeInfo.Independent.Entities;
    using SoldeVik.AttributeInfo.Independent.Enums;

    internal sealed class InitiatorMap
    {
        private static readonly Type ActionTypes = typeof(ActionType);
        private static readonly Type Initiators = typeof(SoldeVik.AttributeInfo.Independent.Enums.Initiator);

        /// <summary>
        /// Holds only the pairs that have been assigned. A missing key is reported by the getter as
        /// Initiator.None rather than as an error.
        /// </summary>
        private readonly Dictionary<ActionType, Initiator> _activeInitiators = new Dictionary<ActionType, Initiator>();

        public InitiatorMap()
        {
        }

        [System.Runtime.CompilerServices.IndexerName("Initiator")]
        public Initiator this[ActionType actionType]
        {
            get
            {
                // Numeric casts such as (ActionType)999 pass the type check but are not defined in
                // the enum, so they throw here instead of quietly reading None.
                if (!Enum.IsDefined(ActionTypes, actionType))
                {
                    throw new InvalidEnumArgumentException("actionType", (int)actionType, ActionTypes);
                }

                Initiator result;
                if (!this._activeInitiators.TryGetValue(actionType, out result))
                {
                    result = Initiator.None;
                }

                return result;
            }

            set
            {
                if (!Enum.IsDefined(ActionTypes, actionType))
                {
                    throw new InvalidEnumArgumentException("actionType", (int)actionType, ActionTypes);
                }

                if (!Enum.IsDefined(Initiators, value))
                {
                    throw new InvalidEnumArgumentException("initiator", (int)value, Initiators);
                }

                this._activeInitiators[actionType] = value;
            }
        }

        public IDisposable SetTemporary(ActionType actionType, Initiator initiator)
        {
            if (!Enum.IsDefined(ActionTypes, actionType))
            {
                throw new InvalidEnumArgumentException("actionType", (int)actionType, ActionTypes);
            }

            if (!Enum.IsDefined(Initiators, initiator))
            {
                throw new InvalidEnumArgumentException("initiator", (int)initiator, Initiators);
            }

            // The value is read through the indexer so that an unset entry is captured as None.
            // The scope will later store that None explicitly instead of removing the key, and the
            // getter reports the same value either way.
            Initiator activeInitiator = this[actionType];
            if (activeInitiator == initiator)
            {
                return null;
            }

            this[actionType] = initiator;
            return new InitiatorScope(this, actionType, activeInitiator);
        }

        private sealed class InitiatorScope : IDisposable
        {
            private readonly InitiatorMap _parent;
            private ActionType _actionType;
            private Initiator _initiator;

            public InitiatorScope(InitiatorMap parent, ActionType actionType, Initiator initiator)
            {
                this._parent = parent;
                this._actionType = actionType;
                this._initiator = initiator;

            }

            public void Dispose()
            {
                // This writes back the value captured when SetTemporary ran, not the value current
                // at disposal. Nested scopes on the same action type therefore end in the right
                // state only if they are disposed in reverse order.
                this._parent[this._actionType] = this._initiator;
            }
        }
    }
}
