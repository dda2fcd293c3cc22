/*
 * The outcome of an attempted transaction: the errors that stopped it (it succeeded when there are
 * none) and data about it gathered on the way, such as an in-app purchase's receipt. Both are
 * looked up by type.
 */
using System.Collections.Generic;
using System.Linq;

namespace Store
{
	public class TransactionResult
	{
		private readonly List<object> errors = new List<object>();
		private readonly List<object> metaData = new List<object>();

		public bool HasErrors
		{
			get { return errors.Count > 0; }
		}

		public void AddError(object error)
		{
			errors.Add(error);
		}

		public void AddMetaData(object data)
		{
			metaData.Add(data);
		}

		public void Add(TransactionResult other)
		{
			errors.AddRange(other.errors);
			metaData.AddRange(other.metaData);
		}

		public T GetErrorObjectOfType<T>()
		{
			return errors.OfType<T>().FirstOrDefault();
		}

		public IEnumerable<T> GetErrorObjectsOfType<T>()
		{
			return errors.OfType<T>();
		}

		public T GetMetaDataOfType<T>()
		{
			return metaData.OfType<T>().FirstOrDefault();
		}

		public override string ToString()
		{
			return string.Join(", ", errors);
		}
	}
}
