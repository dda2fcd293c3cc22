/*
 * Node-graph AI: State nodes and Condition link checks each get an injected entity and a shared
 * event dispatcher. Brain does not start until SetEventDispatcher has handed the dispatcher to
 * every state and condition and then started the machine. On each activation pass, every active
 * node takes its first valid link.
 */
using System.Collections;
using System.Collections.Generic;

using Sticky.Utils;
using Sticky.Utils.Entities;
using Sticky.Utils.Nodes;

namespace AI
{
	[Classification("All")]
	public class State : Node
	{
		[DataInjection("entity")]
		protected Entity entity;

		protected IEventDispatcher eventSystem;

		public virtual void RegisterEvents(IEventDispatcher events)
		{
			eventSystem = events;
		}
	}

	[Classification("All")]
	public abstract class Condition : LinkCondition
	{
		[DataInjection("entity")]
		protected Entity entity;

		protected IEventDispatcher eventSystem;

		protected Condition()
		{

		}
		
		public virtual void RegisterEvents(IEventDispatcher events)
		{
			eventSystem = events;
		}
	}

	public class Brain : NodesMachine
	{
		public Brain()
		{

		}
		
		/// <summary>
		/// Left empty so the machine does not start before a dispatcher has been registered.
		/// </summary>
		protected override void StartNodeMachine()
		{
		}

		protected override void PerformNodeActivation(IEnumerable<Node> currentActive)
		{
			foreach (Node n in currentActive)
			{
				n.ActivateFirstValidLink(true);
			}
		}

		public void SetEventDispatcher(IEventDispatcher events)
		{
			// The foreach casts every node to State and every link entry to Condition, so a graph
			// that holds other node or condition types throws here.
			foreach (State state in nodesInstance.EnumerateNodesRecursively())
			{
				state.RegisterEvents(events);
			}
			foreach (Link link in nodesInstance.EnumerateLinksRecursively())
			{
				foreach (Condition condition in link)
				{
					condition.RegisterEvents(events);
				}
			}
				
			base.StartNodeMachine();
		}
	}
}
