/*
 * Records the root objects of the DontDestroyOnLoad scene so that roots added later can be
 * destroyed while the recorded ones survive. Unity reaches that scene only through an object
 * inside it, so a hook object is found or created and marked DontDestroyOnLoad, and its scene
 * gives access to every root. SetObjectsToKeep must run before DestroyAllOtherObjects; with an
 * empty list, every root, the hook included, is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using UniRx;
using System;

namespace _Common._GameObject
{
    /// <summary>
    /// This object will need to be instantiate through Zenject DI, with the method such interoperations on other objects handled 
    /// here from the ToyboxAppInstaller Container.
    /// </summary>
    public class ContextDontDestroyOnLoadObjectManager : IInitializable, IDisposable
    {
        /// <summary>
        /// Created on first access through ObjectsToKeep, so callers never see null.
        /// </summary>
        List<GameObject> _toKeep = null;
        public List<GameObject> ObjectsToKeep
        {
            get
            {
                if (_toKeep == null)
                {
                    _toKeep = new List<GameObject>();
                }
                return _toKeep;
            }
        }

        GameObject ddolSceneAccessHook;

        GameObject DdolSceneAccessHook
        {
            get
            {
                // Reuses an active hook found by name, such as one made by an earlier instance,
                // before creating a new one.
                if(ddolSceneAccessHook == null)
                {
                    ddolSceneAccessHook = GameObject.Find("_ddolSceneAccessHook");
                    if (ddolSceneAccessHook != null) GameObject.DontDestroyOnLoad(ddolSceneAccessHook);
                }

                if (ddolSceneAccessHook == null)
                {
                    ddolSceneAccessHook = new GameObject("_ddolSceneAccessHook");
                    GameObject.DontDestroyOnLoad(ddolSceneAccessHook);
                }
            
                return ddolSceneAccessHook;
            }
        }

        public void Initialize()
        {
        }

        public void Dispose()
        {
            // Goes through the property, so if the hook is already gone, a fresh one is created
            // and then destroyed.
            GameObject.Destroy(DdolSceneAccessHook);
        }

        /// <summary>
        /// Put together all DDoL objects in a list to be kept.
        /// </summary>
        public void SetObjectsToKeep() {
            Scene ddolScene = DdolSceneAccessHook.scene;
            GameObject[] everything = ddolScene.GetRootGameObjects();
            foreach (GameObject g in everything) {
                // The Contains check keeps repeated calls from adding duplicates.
                if (!ObjectsToKeep.Contains(g))
                {
                    ObjectsToKeep.Add(g);
                }
            }
        }

        /// <summary>
        /// Destroy all other objects.
        /// </summary>
        public void DestroyAllOtherObjects() {
            List<GameObject> destroySweep = new List<GameObject>();
            Scene ddolScene = DdolSceneAccessHook.scene;
            GameObject[] everything = ddolScene.GetRootGameObjects();
            foreach (GameObject g in everything)
            {
                // The null test skips roots that are already destroyed, and destroySweep stops a
                // root from being queued twice.
                if( g != null && 
                    !ObjectsToKeep.Contains(g)                    &&
                    !destroySweep.Contains(g)
                )
                {
                    destroySweep.Add(g);
                    GameObject.Destroy(g);
                }
            }
            destroySweep.Clear();
        }
    }
}
