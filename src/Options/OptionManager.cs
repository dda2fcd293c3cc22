/*
 * The player's options, kept in the options data packet and saved at every change. Get returns the
 * one option object of a type, built on first use with this manager.
 */
using System;
using System.Collections.Generic;
using Sticky.Utils.Data;
using Sticky.Utils.Services;

namespace Options
{
	public class OptionManager : IService
	{
		private readonly IDataContainer optionsTable;
		private readonly LocalDataManager localData;
		private readonly Dictionary<Type, object> options = new Dictionary<Type, object>();

		public OptionManager(IDataContainer optionsTable, LocalDataManager localData)
		{
			this.optionsTable = optionsTable;
			this.localData = localData;
		}

		public T Get<T>()
		{
			object option;
			if (!options.TryGetValue(typeof(T), out option))
			{
				option = Activator.CreateInstance(typeof(T), this);
				options[typeof(T)] = option;
			}
			return (T)option;
		}

		public int GetInt(string key, int defaultValue)
		{
			return optionsTable.GetInt(key, defaultValue);
		}

		public void Set(string key, int value)
		{
			optionsTable.Set(key, value);
			localData.Save();
		}
	}
}
