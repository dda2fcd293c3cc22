/*
 * A base class for a value that raises TrackerChanged whenever a subclass sets it to something
 * different.
 */
using System;
using System.Collections.Generic;

public abstract class Tracker<T>
{
	public T Value
	{
		get
		{
			return this.val;
		}
		protected set
		{
			// Uses the default equality comparer, so setting an equal value raises nothing.
			if (!EqualityComparer<T>.Default.Equals(this.val, value))
			{
				this.val = value;
				this.TrackerChanged();
			}
		}
	}

	/// <summary>
	/// Starts with an empty handler, so raising the event never needs a null check.
	/// </summary>
	public event Action TrackerChanged = delegate()
	{
	};

	private T val;
}
