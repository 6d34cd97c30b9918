/*
 * Zenject factory that instantiates the injected prefab under the transform returned by
 * _parentTransformGetter and caches the TVal component per key; the key itself is not passed to
 * the new object.
 */
using UnityEngine;
using Zenject;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;

namespace _Common
{
    public class CachingFactoryFromNewComponentOnNewPrefab<TKey, TVal> : IFactory<TKey, TVal>, IValidatable 
		where TVal : Component
    {
		[Inject] protected DiContainer _container;

		[Inject] protected UnityEngine.Object prefab;
		[Inject] protected ParentTransformGetterDelegate _parentTransformGetter;

		protected Dictionary<TKey, TVal> cachedObjects = new Dictionary<TKey, TVal>();

		#region IFactory implementation
		public virtual TVal Create (TKey objKey)
		{
			if (!cachedObjects.ContainsKey(objKey))
			{
				cachedObjects[objKey] = _container.InstantiatePrefabForComponent<TVal>(prefab, _parentTransformGetter());
				// Destroying the component removes its cache entry, so the next Create for that
				// key builds a fresh instance.
				cachedObjects[objKey].OnDestroyAsObservable().Subscribe(_ => cachedObjects.Remove(objKey));
			}

			return cachedObjects[objKey];
		}
		#endregion

		#region IValidatable implementation
		public virtual void Validate ()
		{
			_container.InstantiatePrefabForComponent<TVal>(prefab, _parentTransformGetter());
		}
		#endregion
    }
}
