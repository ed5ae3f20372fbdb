/*
 * Spawns a copy of CubePrefab at this object's position, randomly rotated, once every Interval
 * seconds, from a coroutine that runs each frame.
 */
using UnityEngine;

[AddComponentMenu("")]
public class CubeSpawner : MonoBehaviour
{
    public float Interval = 0.5f;
    public Transform CubePrefab;

    void Start()
    {
        if (CubePrefab == null) return;
        StartCoroutine(SpawnCube());
    }

    System.Collections.IEnumerator SpawnCube()
    {
        float timer = 0;

        while (true)
        {
            timer += Time.deltaTime;

            if (timer > Interval)
            {
                // The timer resets to zero, so any time past Interval is dropped.
                timer = 0;
                Instantiate(CubePrefab, transform.position, Random.rotationUniform);
            }

            yield return null;
        }
    }
}
