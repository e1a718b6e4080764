/*
 * Builds a vertical level at startup. It places a start chunk at y 0, then chunkAmmount randomly
 * picked middle chunks, then an end chunk, each above the one before. getTotalHeight recomputes
 * the end chunk's y from the same sizes without spawning anything.
 */
using UnityEngine;

public class ChunkSpawner : MonoBehaviour {
    public GameObject startChunkPrefab;
    public GameObject[] chunkPrefabs;
    public GameObject endChunkPrefab;
    public int chunkAmmount = 3;
    public float startChunkHeight = 25.0f;
    public float middleChunkSize = 16;
	
    void Awake()
    {
        float currentHeight = 0;
        addChunk(startChunkPrefab, currentHeight);
        currentHeight += startChunkHeight;
        for (int i = 0; i < chunkAmmount; i++ )
        {
            GameObject chunk = randomChunk();
            addChunk(chunk, currentHeight);
            currentHeight += middleChunkSize;
        }
        addChunk(endChunkPrefab, currentHeight);
    }

    void addChunk(GameObject chunk, float y = 0)
    {
        Vector3 pos = new Vector3(0, y, 0);
        Instantiate(chunk, pos, Quaternion.identity);
    }

    GameObject randomChunk()
    {
        int ch = Random.Range(0,chunkPrefabs.Length);
        return chunkPrefabs[ch];
    }

    public float getTotalHeight()
    {
        // With the defaults, 25 + 16 * 3 = 73, the y where Awake places the end chunk.
        float totalHeight = startChunkHeight + (middleChunkSize * chunkAmmount);
        return totalHeight;
    }
}
