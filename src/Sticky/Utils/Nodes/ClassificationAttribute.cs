/*
 * Files a node or condition class under a category of the node editor's palette, such as
 * Constants.FLOW_CLASSIFICATION.
 */
using System;

namespace Sticky.Utils.Nodes
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ClassificationAttribute : Attribute
	{
		public ClassificationAttribute(string classification)
		{
			Classification = classification;
		}

		public string Classification { get; private set; }
	}
}
