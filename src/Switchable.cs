/*
 * A switch that can be on or off and tells its listeners when it changes; it reads as its value
 * wherever a bool is expected.
 */
using System;

public class Switchable
{
	private bool value;

	public event Action<bool> Changed;

	public bool Value
	{
		get { return value; }
		set
		{
			if (this.value != value)
			{
				this.value = value;
				if (Changed != null)
				{
					Changed(value);
				}
			}
		}
	}

	public static implicit operator bool(Switchable switchable)
	{
		return switchable.value;
	}
}
