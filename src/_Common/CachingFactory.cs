/*
 * Zenject factory that builds one TVal per key through the container, passing the key as a
 * constructor argument, and returns the cached instance for any later equal key.
 */
using UnityEngine;
using Zenject;
using System.Collections.Generic;

namespace _Common
{
    public class CachingFactory<TKey, TVal> : IFactory<TKey, TVal>, IValidatable
    {
		[Inject] protected DiContainer _container;

		protected Dictionary<TKey, TVal> cachedObjects = new Dictionary<TKey, TVal>();

		#region IFactory implementation
		public virtual TVal Create (TKey objKey)
		{
			if (!cachedObjects.ContainsKey(objKey))
			{
				cachedObjects[objKey] = _container.Instantiate<TVal>(new object[]{objKey});
			}

			return cachedObjects[objKey];
		}
		#endregion

		#region IValidatable implementation
		public virtual void Validate ()
		{
			// Runs during Zenject validation and builds TVal without the key argument.
			_container.Instantiate<TVal>();
		}
		#endregion
    }
}
