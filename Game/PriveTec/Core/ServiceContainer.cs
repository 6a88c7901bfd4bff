/*
 * A static type-keyed registry: AddService stores one provider per type argument, and GetService
 * looks it up.
 */
using System.Collections.Generic;

namespace PriveTec.Core
{ 
	public class ServiceContainer
	{
		static Dictionary<System.Type,object> collection = new Dictionary<System.Type, object>();

		/// <summary>
		/// Keyed by the compile-time T, not the provider's runtime type; adding again for an
		/// existing T replaces the old provider.
		/// </summary>
		public static void AddService<T> (T provider)
		{
			collection [typeof(T)] = provider;
		}

		/// <summary>
		/// Returns default(T), which is null for interfaces and classes, when nothing was added for
		/// T.
		/// </summary>
		public static T GetService<T>()
		{
			object obj;
			if ( collection.TryGetValue( typeof (T) ,out obj)) {
				return (T)obj;
			}
			return default(T);
		}
	}
}
