/*
 * Caches preview textures, keyed by a single GameObject or by an ordered set of GameObjects. The
 * two dictionaries share one CacheSizeLimit. When a put finds the combined count at the limit, one
 * entry of the same kind is evicted first. The evicted key is whichever the dictionary enumerates
 * first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Garlarel.Preview
{
    public class PreviewCache : MonoBehaviour
    {
        public static PreviewCache Instance;

        [Range(0, 32767)] 
        public int CacheSizeLimit;

        private Dictionary<GameObject, Texture2D> _cache;
        private Dictionary<string, Texture2D> _multiobjectCache;

        private void Awake()
        {
            Instance = this;
            _cache = new Dictionary<GameObject, Texture2D>();
            _multiobjectCache = new Dictionary<string, Texture2D>();
        }

        public void PutPreview(GameObject gameObject, Texture2D texture)
        {
            // Example: with a limit of 10 and 4 multi-object entries, a single-object put evicts
            // once there are 6 single entries; the Count > 0 check still lets an empty cache
            // insert when the limit is already used up by the other dictionary.
            if (_cache.Count > 0 && _cache.Count >= CacheSizeLimit - _multiobjectCache.Count)
            {
                _cache.Remove(_cache.Keys.First());
            }
            _cache[gameObject] = texture;
        }

        public bool TryGetPreview(GameObject gameObject, out Texture2D texture)
        {
            return _cache.TryGetValue(gameObject, out texture);
        }

        public void PutPreview(GameObject[] gameObjects, Texture2D texture)
        {
            if (_multiobjectCache.Count > 0 && _multiobjectCache.Count >= CacheSizeLimit - _cache.Count)
            {
                _multiobjectCache.Remove(_multiobjectCache.Keys.First());
            }

            var key = GetObjectsId(gameObjects);
            _multiobjectCache[key] = texture;
        }

        public bool TryGetPreview(GameObject[] gameObjects, out Texture2D texture)
        {
            var key = GetObjectsId(gameObjects);
            return _multiobjectCache.TryGetValue(key, out texture);
        }

        /// <summary>
        /// Builds the key from instance IDs in array order, e.g. IDs 12 and -40 give "_12_-40", so
        /// the same objects in another order form a different key.
        /// </summary>
        private string GetObjectsId(GameObject[] gameObjects)
        {
            var keyBuilder = new StringBuilder();

            foreach (var gameObject in gameObjects)
            {
                keyBuilder.Append('_');
                keyBuilder.Append(gameObject.GetInstanceID());
            }

            return keyBuilder.ToString();
        }
    }
}
