/*
 * A label on commodity types and transactions ("character", "store", "secret_chest", ...). Two tags
 * with the same name are equal.
 */
namespace Store
{
	public struct Tag
	{
		private readonly string name;

		public Tag(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}
}
