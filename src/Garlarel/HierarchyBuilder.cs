/*
 * Collects scene objects during loading together with their own ids and their parent's ids, then
 * parents them all in one pass. Objects go in through RegisterObject, and Build then resolves each
 * parent through GetParent. GetParent tries the preferred id kind first (set globally or per
 * object) and the other kind as a fallback. It redirects to a pivot override when the found parent
 * has one. Because Build runs after all registration, a child can name a parent that was
 * registered after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Garlarel
{
    public class HierarchyBuilder
    {
        /// <summary>
        /// Registration order, which is also the order in which Build parents objects.
        /// </summary>
        private readonly List<GameObject> _objectsOnScene;
        private readonly Dictionary<string, GameObject> _objectsOnSceneByCeramicId;
        private readonly Dictionary<Guid, GameObject> _objectsOnSceneByGuid;
        private readonly Dictionary<GameObject, string> _parentCeramicIds;
        private readonly Dictionary<GameObject, Guid> _parentGuids;
        /// <summary>
        /// Maps a found parent to the object its children attach to instead.
        /// </summary>
        private readonly Dictionary<GameObject, GameObject> _pivotOverride;
        private readonly Dictionary<GameObject, IdType> _priorIdTypeOverride;
        private readonly IdType _priorIdType;
        /// <summary>
        /// Objects reparented so that they keep their world transform rather than their local one.
        /// </summary>
        private readonly HashSet<GameObject> _worldPositionStays;

        public HierarchyBuilder(IdType priorIdType)
        {
            _objectsOnScene = new List<GameObject>();
            _objectsOnSceneByCeramicId = new Dictionary<string, GameObject>();
            _objectsOnSceneByGuid = new Dictionary<Guid, GameObject>();
            _parentCeramicIds = new Dictionary<GameObject, string>();
            _parentGuids = new Dictionary<GameObject, Guid>();
            _pivotOverride = new Dictionary<GameObject, GameObject>();
            _priorIdTypeOverride = new Dictionary<GameObject, IdType>();
            _priorIdType = priorIdType;
            _worldPositionStays = new HashSet<GameObject>();
        }
        
        public void Build()
        {
            foreach (var obj in _objectsOnScene)
            {
                var parent = GetParent(obj, out bool hasParent);
                bool worldPositionStays = _worldPositionStays.Contains(obj);
                // An object with no parent id at all gets null with hasParent false and stays
                // where it is, with no log.
                if (parent != null)
                {
                    obj.transform.SetParent(parent.transform, worldPositionStays);
                }
                else if(hasParent)
                {
                    // These reverse scans serve only the error message. An object with no GUID
                    // logs Guid.Empty, and one without a ceramic id logs an empty id.
                    var tryGetGuid = _objectsOnSceneByGuid.ContainsValue(obj);
                    var guid = tryGetGuid 
                        ? _objectsOnSceneByGuid.FirstOrDefault(p => p.Value == obj).Key
                        : Guid.Empty;
                    var tryGetCeramicId = _objectsOnSceneByCeramicId.ContainsValue(obj);
                    var ceramicId = tryGetCeramicId
                        ? _objectsOnSceneByCeramicId.First(p => p.Value == obj).Key
                        : null;

                    _parentGuids.TryGetValue(obj, out var parentGuid);
                    _parentCeramicIds.TryGetValue(obj, out var parentCeramicId);
                    Debug.LogError($"Parent of object \"{obj.name}\" with guid: \"{guid}\" and id: \"{ceramicId}\" not found.\n" +
                                   $"Parent guid: \"{parentGuid}\", parent id: \"{parentCeramicId}\"", obj);
                }
            }
        }

        /// <summary>
        /// Null ids and overrides are simply not recorded, so an object may be known by only one id
        /// kind. A repeated ceramic id or GUID overwrites the earlier object in the lookup.
        /// </summary>
        public void RegisterObject(string ceramicId, string parentCeramicId, Guid? guid, Guid? parentGuid,
            GameObject obj, GameObject pivotOverride = null, IdType? priorIdTypeOverride = null, bool worldPositionStays = false)
        {
            _objectsOnScene.Add(obj);
            if (ceramicId != null)
            {
                _objectsOnSceneByCeramicId[ceramicId] = obj;
            }

            if (guid != null)
            {
                _objectsOnSceneByGuid[guid.Value] = obj;
            }

            if (parentCeramicId != null)
            {
                _parentCeramicIds[obj] = parentCeramicId;
            }
            
            if (parentGuid != null)
            {
                _parentGuids[obj] = parentGuid.Value;
            }

            if (pivotOverride != null)
            {
                _pivotOverride[obj] = pivotOverride;
            }

            if (priorIdTypeOverride != null)
            {
                _priorIdTypeOverride[obj] = priorIdTypeOverride.Value;
            }

            if (worldPositionStays)
            {
                _worldPositionStays.Add(obj);
            }
        }

        /// <summary>
        /// hasParent reports whether any parent id was recorded, even when no object matches it.
        /// Build uses this to tell an unresolved child from a root. For example, with Guid
        /// preferred, an unknown parent GUID but a matching parent ceramic id returns that object.
        /// If neither matches, the result is null with hasParent true.
        /// </summary>
        public GameObject GetParent(GameObject obj, out bool hasParent)
        {
            hasParent = false;
            if (!_priorIdTypeOverride.TryGetValue(obj, out var priorIdType))
            {
                priorIdType = _priorIdType;
            }

            GameObject parent = null;
            if (priorIdType == IdType.Guid)
            {
                bool parentFounded;
                hasParent = _parentGuids.TryGetValue(obj, out var parentGuid);
                parentFounded = hasParent && _objectsOnSceneByGuid.TryGetValue(parentGuid, out parent);
                if (!parentFounded)
                {
                    bool hasParentCeramicId = _parentCeramicIds.TryGetValue(obj, out var parentCeramicId);
                    hasParent = hasParent | hasParentCeramicId;
                    if (hasParentCeramicId)
                    {
                        _objectsOnSceneByCeramicId.TryGetValue(parentCeramicId, out parent);
                    }
                }

            }
            else if (priorIdType == IdType.CeramicId)
            {
                bool parentFounded;
                hasParent = _parentCeramicIds.TryGetValue(obj, out var parentCeramicId);
                parentFounded = hasParent && _objectsOnSceneByCeramicId.TryGetValue(parentCeramicId, out parent);
                if (!parentFounded)
                {
                    bool hasParentGuid = _parentGuids.TryGetValue(obj, out var parentGuid);
                    hasParent = hasParent | hasParentGuid;
                    if (hasParentGuid)
                    {
                        _objectsOnSceneByGuid.TryGetValue(parentGuid, out parent);
                    }
                }
            }
            else
            {
                // An unknown id type leaves parent null and hasParent false, so Build leaves the
                // object as it is.
                Debug.LogError("Unknown id type");
            }

            if (parent == null)
            {
                return null;
            }

            // The override is looked up on the found parent, not on obj, so it redirects every
            // child of that parent. It is applied once and not followed further.
            if (_pivotOverride.TryGetValue(parent, out var realParent))
            {
                parent = realParent;
            }

            return parent;
        }
    }
}
