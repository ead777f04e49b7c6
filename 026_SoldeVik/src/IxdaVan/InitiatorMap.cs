/*
 * Records which Initiator applies to each ActionType, reporting Initiator.None for any action type
 * never set. The indexer checks both values with Enum.IsDefined before reading or writing, and
 * BeginScope switches an action type to a new initiator, returning a disposable that writes back
 * the value seen before the switch. Nested scopes on one action type restore correctly only when
 * disposed in reverse order, since each writes back its own captured value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using SoldeVik.AttributeInfo.Independent.Enums;

namespace IxdaVan
{
	internal sealed class InitiatorMap
	{
		private static readonly Type _actionTypeType;
		private static readonly Type _initiatorType;

		/// <summary>
		/// Caches the enum Type objects that every validation call passes to Enum.IsDefined.
		/// </summary>
		static InitiatorMap()
		{
			_actionTypeType = typeof(ActionType);
			_initiatorType = typeof(Initiator);
		}

		private readonly Dictionary<ActionType, Initiator> _initiators = new Dictionary<ActionType, Initiator>();

		public Initiator this[ActionType actionType]
		{
			get
			{
				if (!Enum.IsDefined(_actionTypeType, actionType))
					throw new InvalidEnumArgumentException("actionType", (int)actionType, _actionTypeType);
				Initiator current;
				// A missing key reads as None without being stored.
				if (!_initiators.TryGetValue(actionType, out current)) current = Initiator.None;
				return current;
			}
			set
			{
				if (!Enum.IsDefined(_actionTypeType, actionType))
					throw new InvalidEnumArgumentException("actionType", (int)actionType, _actionTypeType);
				if (!Enum.IsDefined(_initiatorType, value))
					throw new InvalidEnumArgumentException("value", (int)value, _initiatorType);
				_initiators[actionType] = value;
			}
		}

		public IDisposable BeginScope(ActionType actionType, Initiator initiator)
		{
			if (!Enum.IsDefined(_actionTypeType, actionType))
				throw new InvalidEnumArgumentException("actionType", (int)actionType, _actionTypeType);
			if (!Enum.IsDefined(_initiatorType, initiator))
				throw new InvalidEnumArgumentException("initiator", (int)initiator, _initiatorType);
			var current = this[actionType];
			// Null means nothing changed; a using statement accepts null and skips the restore.
			if (current == initiator) return null;
			this[actionType] = initiator;
			return new InitiatorScope(this, actionType, current);
		}

		private sealed class InitiatorScope : IDisposable
		{
			private readonly InitiatorMap restoreState;
			private ActionType _actionType;
			private Initiator _initiator;

			public InitiatorScope(InitiatorMap map, ActionType actionType, Initiator initiator)
			{
				restoreState = map;
				_actionType = actionType;
				_initiator = initiator;
			}

			public void Dispose()
			{
				restoreState[_actionType] = _initiator;
			}
		}
	}
}
