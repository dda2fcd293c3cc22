using System;
using Sticky.Utils.Services.Internal;

namespace Sticky.Utils.Services
{
	/// <summary>
	/// A services locator.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The purpose of this type is to provide the consumers with a means to get concrete, specific services to use.
	/// </para>
	/// <para>
	/// The number of actual services can and will likely increase over time. The services will often be inter-dependent
	/// communicating with each other. To make this more manageable, one may consider providing the services with a means
	/// to find each other at runtime in order to streamline the communications and make the code more readable and
	/// maintainable.  The IServiceLocator attempts to be a 'messenger-boy' between services and eventually consumers.
	/// Its primary purpose is to provide consumers with references to the implementation of the various services.
	/// Other nuggets of information may also be easily added.
	/// </para>
	/// </remarks>
	public interface IServiceLocator
	{
		#region Methods

		/// <summary>
		/// Gets the service instance.
		/// </summary>
		/// <typeparam name="T">The expected type of the service.</typeparam>
		/// <returns>The service or null (if not available).</returns>
		T Get<T>() where T : IService;

		/// <summary>
		/// Retrieves the service instance by Type.
		/// </summary>
		/// <param name="type">Type of the service to be retrieved</param>
		/// <returns>The service or null (if not available).</returns>
		IService Get(Type type);

		/// <summary>
		/// Retrieves the service instance by a typename.
		/// </summary>
		/// <param name="typeString">The typename of the service to be retrieved.</param>
		/// <returns>The service or null (if not available).</returns>
		IService Get(string typeString);

		/// <summary>
		/// Tries to set the service instance.
		/// </summary>
		/// <param name="instance">The instance.</param>
		bool TrySet(IService instance);

		/// <summary>
		/// Sets the service factory.
		/// </summary>
		/// <remarks>
		/// To create instances of services based on need, this service locator can have factories. When a service is requested
		/// and does not exsist, the factory will be used to create teh service and add it to the known services.
		/// </remarks>
		/// <param name="factory">The factory.</param>
		void SetFactory(Sticky.Utils.Services.Internal.IServiceFactory factory);

		/// <summary>
		/// Tries to remove the service instance.
		/// </summary>
		/// <param name="instance">The instance.</param>
		bool TryRemove(IService instance);

		#endregion
	}
}
