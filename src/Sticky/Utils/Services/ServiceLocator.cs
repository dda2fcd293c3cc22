/*
 * The process-wide registry of services. A service is built once, the first time it is asked for: by the
 * factory that was set for its type, else by the game's own IServiceFactory<T> for it (found by reflection,
 * since nothing registers them), else directly: a MonoBehaviour on a GameObject of its own that outlives
 * scenes, a ScriptableObject instance, or a plain object from its parameterless constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sticky.Utils.Services.Internal;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Sticky.Utils.Services
{
	public sealed class ServiceLocator : IServiceLocator
	{
		private static ServiceLocator instance;

		private readonly Dictionary<Type, IService> services = new Dictionary<Type, IService>();
		private readonly Dictionary<Type, IServiceFactory> factories = new Dictionary<Type, IServiceFactory>();

		public static ServiceLocator Instance
		{
			// The first read creates a locator, and so scans for factories; assigning null makes
			// the next read build a fresh one.
			get { return instance ?? (instance = new ServiceLocator()); }
			set { instance = value; }
		}

		public ServiceLocator()
		{
			foreach (var type in typeof(ServiceLocator).Assembly.GetTypes())
			{
				// Each concrete, non-generic factory with a parameterless constructor is
				// registered. When two factories serve the same service type, the one met later in
				// GetTypes wins.
				if (!type.IsAbstract && !type.ContainsGenericParameters && typeof(IServiceFactory).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
				{
					SetFactory((IServiceFactory)Activator.CreateInstance(type));
				}
			}
		}

		public T Get<T>() where T : IService
		{
			return (T)Get(typeof(T));
		}

		public IService Get(Type type)
		{
			IService service;
			if (services.TryGetValue(type, out service))
			{
				return service;
			}
			// A held service of a matching type is reused before anything is built, so asking for
			// IScoreServer returns an already held PELSARAScoreServer. The result is cached under
			// both the asked type and its concrete type. A null result is not cached, so the build
			// is tried again on every call.
			service = services.Values.FirstOrDefault(type.IsInstanceOfType) ?? Build(type);
			if (service != null)
			{
				services[type] = service;
				services[service.GetType()] = service;
			}
			return service;
		}

		public IService Get(string typeString)
		{
			// Type.GetType needs an assembly-qualified name for types outside its own search, so
			// the fallback matches this assembly's types by full or short name.
			var type = Type.GetType(typeString) ?? typeof(ServiceLocator).Assembly.GetTypes().FirstOrDefault(t => t.FullName == typeString || t.Name == typeString);
			return type == null ? null : Get(type);
		}

		private IService Build(Type type)
		{
			// A factory for a subtype qualifies: asking for IScoreServer uses a factory registered
			// for PELSARAScoreServer.
			var key = factories.ContainsKey(type) ? type : factories.Keys.FirstOrDefault(type.IsAssignableFrom);
			if (key != null)
			{
				try
				{
					return (IService)typeof(IServiceFactory<>).MakeGenericType(key).GetMethod("Construct").Invoke(factories[key], new object[] { this });
				}
				catch (TargetInvocationException e)
				{
					// Reflection wraps Construct's exceptions, so the inner one is rethrown with
					// its stack trace.
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
			}
			if (type.IsAbstract || type.IsInterface)
			{
				return null;
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				var host = new GameObject(type.Name);
				Object.DontDestroyOnLoad(host);
				return (IService)host.AddComponent(type);
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				return (IService)ScriptableObject.CreateInstance(type);
			}
			// The true argument lets a non-public parameterless constructor be used.
			return (IService)Activator.CreateInstance(type, true);
		}

		public bool TrySet(IService instance)
		{
			// The instance is stored under its concrete type only; a lookup by interface still
			// finds it through the scan in Get.
			if (instance == null || services.ContainsKey(instance.GetType()))
			{
				return false;
			}
			services[instance.GetType()] = instance;
			return true;
		}

		public void SetFactory(IServiceFactory factory)
		{
			foreach (var contract in factory.GetType().GetInterfaces())
			{
				if (contract.IsGenericType && contract.GetGenericTypeDefinition() == typeof(IServiceFactory<>))
				{
					factories[contract.GetGenericArguments()[0]] = factory;
				}
			}
		}

		public bool TryRemove(IService instance)
		{
			// Keys are copied before removal because the dictionary cannot change while it is
			// enumerated. The instance itself is not destroyed.
			var keys = services.Where(pair => ReferenceEquals(pair.Value, instance)).Select(pair => pair.Key).ToList();
			keys.ForEach(key => services.Remove(key));
			return keys.Count > 0;
		}
	}
}
