/*
 * Turns each entry of the loaded scene's sets into an ObjectSet array and stores it under the same
 * key in GuidDictionary.LoadedSets. It keeps the source order, so array indices match the raw
 * sets. Nothing happens when the scene has no sets.
 */
using Garlarel;

namespace ObjectsSets.Utils
{
    public static class CeramicSetHandler
    {
        public static void HandleSets()
        {
            if (SceneLoader.Scene.sets == null) return;
            foreach (var objSets in SceneLoader.Scene.sets)
            {
                var length = objSets.Value.Length;
                var objectSets = new ObjectSet[length];
                var cSets = objSets.Value;
                for (var i = 0; i < length; i++)
                {
                    var name = cSets[i].name;
                    var guid = cSets[i].guid;
                    var items = cSets[i].items;
                    objectSets[i] = new ObjectSet(objSets.Key, name, guid, items);
                }

                var id = objSets.Key;
                GuidDictionary.LoadedSets.Add(id, objectSets);
            }
        }
    }
}
